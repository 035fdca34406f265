/*
 * Builds a form of labelled inputs, one per profile setting, and moves values between them and a
 * DocumentSettings object stored as a binary-serialized .cbp file in Program.ProfilesDir. At start
 * it fills the profile list from the files present. It then shows the stored default profile, or
 * fail-safe values when no file of that name exists. Picking a name loads that file into the
 * fields through showSettings. Save copies the fields back onto the last loaded object, writes it
 * under the name in the box and refreshes the list, while the static helpers write profiles
 * without a form.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace CampusBraillePad
{
    /// <summary>
    /// Lets the user pick a profile, change its settings, save it under any name and make it the default.
    /// </summary>
    public class ProfileManager : Form
    {
        /// <summary>
        /// Two columns, so each label and its control, added one after the other by addField, fill
        /// one row from left to right.
        /// </summary>
        private TableLayoutPanel table = new TableLayoutPanel();
        private ComboBox profileBox = new ComboBox();
        private CheckBox pageNumberEnabled = new CheckBox();
        private NumericUpDown paperHeight, paperWidth, oddPosition, evenPosition, startPage, startNumber,
            duplexing, marginLeft, marginTop, marginRight, marginBottom, paragraphStartIndex;
        private TextBox embosserName, embosserDriver, translationFile;
        // The loaded profile, so that saving keeps the values this window does not show.
        private DocumentSettings settings = new DocumentSettings();

        public ProfileManager()
        {
            this.Text = "Profile Manager";
            this.AutoSize = true;
            this.table.AutoSize = true;
            this.table.ColumnCount = 2;
            this.addField("Profile", this.profileBox);
            this.paperHeight = this.addNumber("Paper height");
            this.paperWidth = this.addNumber("Paper width");
            this.addField("Page numbers", this.pageNumberEnabled);
            this.oddPosition = this.addNumber("Odd page position");
            this.evenPosition = this.addNumber("Even page position");
            this.startPage = this.addNumber("Start page");
            this.startNumber = this.addNumber("Start number");
            this.duplexing = this.addNumber("Duplexing");
            this.embosserName = this.addField("Embosser", new TextBox());
            this.embosserDriver = this.addField("Driver", new TextBox());
            this.translationFile = this.addField("Translation file", new TextBox());
            this.marginLeft = this.addNumber("Left margin");
            this.marginTop = this.addNumber("Top margin");
            this.marginRight = this.addNumber("Right margin");
            this.marginBottom = this.addNumber("Bottom margin");
            this.paragraphStartIndex = this.addNumber("Paragraph start index");
            // The buttons go through addField with an empty label, so each still lands in the
            // right column and the label/control pairing of the rows holds.
            Button save = this.addField("", new Button());
            save.Text = "Save";
            save.Click += delegate { this.saveSettings(); };
            Button setDefault = this.addField("", new Button());
            setDefault.Text = "Set as default";
            setDefault.AutoSize = true;
            setDefault.Click += delegate
            {
                // The name is stored as typed, whether or not a file of that name exists, and Main
                // passes it to LoadProfile at the next start.
                CampusBraillePad.Properties.Settings.Default.defaultProfile = this.profileBox.Text;
                CampusBraillePad.Properties.Settings.Default.Save();
            };
            this.Controls.Add(this.table);

            // The list must be filled before the default name is set, so that the Contains check
            // below sees the profile files.
            this.listProfiles();
            this.profileBox.Text = CampusBraillePad.Properties.Settings.Default.defaultProfile;
            if (this.profileBox.Items.Contains(this.profileBox.Text))
                this.showSettings(new DocumentSettings().LoadProfile(this.profileBox.Text));
            else//the active profile is missing, which is why LoadProfile opened this window
            {
                // The fail-safe values go into this.settings itself, so a Save writes them under
                // the name in the box and creates that missing profile.
                this.settings.LoadFailSafeValues();
                this.showSettings(this.settings);
            }
            // Hooked up only after the first load, so setting the box above does not load the
            // profile a second time. When LoadProfile gives null, showSettings returns early and
            // both the fields and the kept settings stay those of the previous profile.
            this.profileBox.SelectedIndexChanged += delegate { this.showSettings(new DocumentSettings().LoadProfile(this.profileBox.Text)); };
        }

        /// <summary>
        /// Writes the fail-safe values as the profile "Default".
        /// </summary>
        public static void generateDefaultProfile()
        {
            DocumentSettings ds = new DocumentSettings();
            ds.LoadDefaultValues();
            ds.ProfileName = "Default";
            saveProfile(ds);
        }

        internal static void saveProfile(DocumentSettings ds)
        {
            // FileMode.Create replaces an existing file of the same name, so saving under a name
            // already in the list overwrites that profile.
            using (Stream stream = new FileStream(Path.Combine(Program.ProfilesDir, ds.ProfileName + ".cbp"), FileMode.Create))
            {
                new BinaryFormatter().Serialize(stream, ds);
            }
        }

        private T addField<T>(string label, T control) where T : Control
        {
            Label text = new Label();
            text.Text = label;
            text.AutoSize = true;
            this.table.Controls.Add(text);
            this.table.Controls.Add(control);
            return control;
        }

        /// <summary>
        /// The Maximum is 10000 and the Minimum stays at the control's default of 0. Setting Value
        /// in showSettings throws ArgumentOutOfRangeException when a stored value falls outside
        /// that range.
        /// </summary>
        private NumericUpDown addNumber(string label)
        {
            NumericUpDown number = this.addField(label, new NumericUpDown());
            number.Maximum = 10000;
            return number;
        }

        private void listProfiles()
        {
            // Clearing the items can blank the box's text, so the current name is kept and put
            // back after the list is rebuilt.
            string name = this.profileBox.Text;
            this.profileBox.Items.Clear();
            foreach (string file in Directory.GetFiles(Program.ProfilesDir, "*.cbp"))
                this.profileBox.Items.Add(Path.GetFileNameWithoutExtension(file));
            this.profileBox.Text = name;
        }

        private void showSettings(DocumentSettings ds)
        {
            if (ds == null)//LoadProfile gives null when the user declines to configure it
                return;
            // Kept so that saveSettings writes onto this object and the values that have no field
            // in this window survive the save.
            this.settings = ds;
            this.paperHeight.Value = ds.Paper.Height;
            this.paperWidth.Value = ds.Paper.Width;
            this.pageNumberEnabled.Checked = ds.PageNumber.Enabled;
            this.oddPosition.Value = ds.PageNumber.Position.Odd;
            this.evenPosition.Value = ds.PageNumber.Position.Even;
            this.startPage.Value = ds.PageNumber.Start.Page;
            this.startNumber.Value = ds.PageNumber.Start.Number;
            this.duplexing.Value = ds.Embosser.Duplexing;
            this.embosserName.Text = ds.Embosser.Name;
            this.embosserDriver.Text = ds.Embosser.Driver;
            this.translationFile.Text = ds.Embosser.TranslationFile;
            this.marginLeft.Value = ds.Embosser.Margins.Left;
            this.marginTop.Value = ds.Embosser.Margins.Top;
            this.marginRight.Value = ds.Embosser.Margins.Right;
            this.marginBottom.Value = ds.Embosser.Margins.Bottom;
            this.paragraphStartIndex.Value = ds.Paragraph.StartIndex;
        }

        private void saveSettings()
        {
            // Edits the loaded object in place, not a copy, so after a save under a new name
            // this.settings carries that new name.
            DocumentSettings ds = this.settings;
            ds.Paper.Height = (int)this.paperHeight.Value;
            ds.Paper.Width = (int)this.paperWidth.Value;
            ds.PageNumber.Enabled = this.pageNumberEnabled.Checked;
            ds.PageNumber.Position.Odd = (int)this.oddPosition.Value;
            ds.PageNumber.Position.Even = (int)this.evenPosition.Value;
            ds.PageNumber.Start.Page = (int)this.startPage.Value;
            ds.PageNumber.Start.Number = (int)this.startNumber.Value;
            ds.Embosser.Duplexing = (int)this.duplexing.Value;
            ds.Embosser.Name = this.embosserName.Text;
            ds.Embosser.Driver = this.embosserDriver.Text;
            ds.Embosser.TranslationFile = this.translationFile.Text;
            ds.Embosser.Margins.Left = (int)this.marginLeft.Value;
            ds.Embosser.Margins.Top = (int)this.marginTop.Value;
            ds.Embosser.Margins.Right = (int)this.marginRight.Value;
            ds.Embosser.Margins.Bottom = (int)this.marginBottom.Value;
            ds.Paragraph.StartIndex = (int)this.paragraphStartIndex.Value;
            // The box text decides the file name, so typing a new name saves a new profile and
            // leaves the file of the old one as it was.
            ds.ProfileName = this.profileBox.Text;
            saveProfile(ds);
            // Refreshes the list so that a newly created profile appears among the choices.
            this.listProfiles();
        }
    }
}
