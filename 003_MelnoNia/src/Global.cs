using System;
using System.Configuration;
using System.Drawing;
using System.Media;

namespace MelnoNia
{
    /// <summary>
    /// The program's settings (the appSettings of MelnoNia.exe.config), sounds and images.
    /// </summary>
    internal static class Global
    {
        public class Settings
        {
            /// <summary>
            /// The key's value from the program's settings, else the default.
            /// </summary>
            public string Get(string key, string defaultValue)
            {
                return ConfigurationManager.AppSettings[key] ?? defaultValue;
            }
        }

        public static readonly Settings Options = new Settings();

        public static bool uniqueScanSoundOnly = Convert.ToBoolean(Options.Get("UniqueScanSoundOnly", "False"));
        public static bool displaySGTIN = Convert.ToBoolean(Options.Get("DisplaySGTIN", "False"));

        public static readonly SystemSound BeepSound = SystemSounds.Beep;
        public static readonly SystemSound NotificationSound = SystemSounds.Asterisk;

        /// <summary>
        /// The image of that name embedded in the program.
        /// </summary>
        public static Bitmap LoadImage(string name)
        {
            return new Bitmap(typeof(Global).Assembly.GetManifestResourceStream(name));
        }
    }
}
