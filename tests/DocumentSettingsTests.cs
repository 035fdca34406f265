/*
 * Checks DocumentSettings and ProfileManager's static helpers against a temporary profiles folder.
 * It covers the default values, a profile written by generateDefaultProfile and read back by
 * LoadProfile, the refusal of a file holding another serialized type, and the text that ToString
 * produces.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

namespace CampusBraillePad.Tests
{
    // One class, since Program.ProfilesDir is static; each test gets a fresh profiles folder.
    public class DocumentSettingsTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test points the static
        /// Program.ProfilesDir at its own new folder under the temp path, and files from one test
        /// never reach another.
        /// </summary>
        public DocumentSettingsTests()
        {
            Program.ProfilesDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Program.ProfilesDir);
        }

        /// <summary>
        /// Shared by the default-values and round-trip tests, so both check the same full set of
        /// values.
        /// </summary>
        private static void AssertFailSafeValues(DocumentSettings ds)
        {
            Assert.Equal(297, ds.Paper.Height);
            Assert.Equal(210, ds.Paper.Width);
            Assert.True(ds.PageNumber.Enabled);
            Assert.Equal(3, ds.PageNumber.Position.Odd);
            Assert.Equal(1, ds.PageNumber.Position.Even);
            Assert.Equal(1, ds.PageNumber.Start.Page);
            Assert.Equal(1, ds.PageNumber.Start.Number);
            Assert.Equal("Everest", ds.Embosser.Name);
            Assert.Equal("Index Braille", ds.Embosser.Driver);
            Assert.Equal("Romanian_g1", ds.Embosser.TranslationFile);
            Assert.Equal(2, ds.Embosser.Duplexing);
            Assert.Equal(1, ds.Embosser.Margins.Left);
            Assert.Equal(0, ds.Embosser.Margins.Top);
            Assert.Equal(0, ds.Embosser.Margins.Right);
            Assert.Equal(0, ds.Embosser.Margins.Bottom);
            Assert.Equal(1, ds.Paragraph.StartIndex);
        }

        [Fact]
        public void DefaultValuesAreTheFailSafeValues()
        {
            DocumentSettings ds = new DocumentSettings();
            ds.LoadDefaultValues();
            AssertFailSafeValues(ds);
        }

        [Fact]
        public void GeneratedDefaultProfileLoadsBack()
        {
            // Goes through saveProfile and BinaryFormatter, so the check covers the file round
            // trip and not only the in-memory defaults.
            ProfileManager.generateDefaultProfile();
            DocumentSettings ds = new DocumentSettings().LoadProfile("Default");
            AssertFailSafeValues(ds);
            Assert.Equal("Default", ds.ProfileName);
        }

        [Fact]
        public void ProfileWithForeignTypeIsRefused()
        {
            ProfileManager.generateDefaultProfile();
            using (Stream stream = File.Create(Path.Combine(Program.ProfilesDir, "Foreign.cbp")))
            {
                // Writes a valid BinaryFormatter stream whose root object is an ArrayList, so only
                // the type differs from a real profile, not the format.
                new BinaryFormatter().Serialize(stream, new ArrayList());
            }
            SerializationException e = Assert.Throws<SerializationException>(() => new DocumentSettings().LoadProfile("Foreign"));
            // The exception message must name the refused type.
            Assert.Contains("System.Collections.ArrayList", e.Message);
        }

        [Fact]
        public void ToStringShowsPaperEmbosserMarginsAndPageNumber()
        {
            DocumentSettings ds = new DocumentSettings();
            ds.LoadDefaultValues();
            string text = ds.ToString();
            // Each member appears as " Name value" on its own line, and each nested section as its
            // name followed by " \n", as in "Position \n Odd 3".
            Assert.Contains("paper \n Height 297\n Width 210", text);
            Assert.Contains("Name Everest", text);
            Assert.Contains("Margins \n Left 1\n Top 0\n Right 0\n Bottom 0", text);
            Assert.Contains("page number \n Enabled True\n Position \n Odd 3\n Even 1\n Start \n Page 1\n Number 1", text);
        }
    }
}
