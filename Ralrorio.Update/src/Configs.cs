/*
 * Reads and writes three settings in the CONFIG section of Config.ini, which sits in the current
 * working directory. The static constructor opens the file once, when the class is first used.
 * Each property get or set then goes straight to the INI object, so values are never cached.
 */
using System.IO;

namespace Ralrorio.Update
{
    public class Configs
    {
        private const string CONFIG_FILE = "Config.ini";

        private const string SELECTION_CONFIG = "CONFIG";
        private const string KEY_URL = "_URL";
        private const string KEY_FILENAME = "_FILENAME";
        private const string KEY_STORAGENAME = "_STORAGENAME";

        private static IniClass _ini;

        static Configs()
        {
            LoadIni();
        }

        public static string Url
        {
            get { return _ini.IniReadValue(SELECTION_CONFIG, KEY_URL); }
            set { _ini.IniWriteValue(SELECTION_CONFIG, KEY_URL, value); }
        }

        public static string FileName
        {
            get { return _ini.IniReadValue(SELECTION_CONFIG, KEY_FILENAME); }
            set { _ini.IniWriteValue(SELECTION_CONFIG, KEY_FILENAME, value); }
        }

        public static string StorageName
        {
            get { return _ini.IniReadValue(SELECTION_CONFIG, KEY_STORAGENAME); }
            set { _ini.IniWriteValue(SELECTION_CONFIG, KEY_STORAGENAME, value); }
        }

        /// <summary>
        /// Joins the parts with a backslash, so with current directory C:\app the name Config.ini
        /// gives C:\app\Config.ini. The result follows the working directory, not the executable's
        /// folder.
        /// </summary>
        public static string GetFileFullName(string name)
        {
            return Directory.GetCurrentDirectory() + "\\" + name;
        }

        private static void LoadIni()
        {
            _ini = new IniClass(GetFileFullName(CONFIG_FILE));
        }
    }
}
