using System;
using System.IO;
using System.Windows.Forms;

namespace CampusBraillePad
{
    static class Program
    {
        /// <summary>
        /// The folder of the .cbp profiles, beside the exe.
        /// </summary>
        public static string ProfilesDir = Path.Combine(Application.StartupPath, "Profiles");

        [STAThread]
        static void Main()
        {
            // Does nothing if the folder exists. It must exist before loading, because listing the
            // profiles reads this folder.
            Directory.CreateDirectory(ProfilesDir);
            DocumentSettings settings = new DocumentSettings().LoadProfile(Properties.Settings.Default.defaultProfile);
            if (settings == null)//the user chose not to configure a profile
                return;
            Console.WriteLine(settings.ToString());
            Application.Run(new ProfileManager());
        }
    }
}
