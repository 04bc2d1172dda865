using System;
using System.IO;
using System.Text.Json;

namespace LorreTro.CommonHelpers
{
    /// <summary>
    /// The one folder where the API, the logger and the stand-ins keep their files: VFIREWALL_DATA,
    /// else "Virtual Firewall" under the common application data folder.
    /// </summary>
    internal static class DataFolder
    {
        public static string GetPath(string fileName)
        {
            string folder = Environment.GetEnvironmentVariable("VFIREWALL_DATA");
            if (string.IsNullOrEmpty(folder))
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Virtual Firewall");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, fileName);
        }

        /// <summary>
        /// Reads a JSON file of the folder; a file not written yet gives a new T.
        /// </summary>
        public static T Read<T>(string fileName) where T : new()
        {
            string path = GetPath(fileName);
            return File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path)) : new T();
        }

        public static void Write<T>(string fileName, T value)
        {
            File.WriteAllText(GetPath(fileName), JsonSerializer.Serialize(value));
        }
    }
}
