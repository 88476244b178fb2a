// Stand-in for Xamarin.Essentials (the package's netstandard build throws on every device call).
// The app's folders and its secure storage, kept under the user's local data folder.

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        /// <summary>
        /// The local application data folder (XDG_DATA_HOME on Linux) plus the package name.
        /// </summary>
        public static string AppDataDirectory =>
            CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), AppInfo.PackageName));

        public static string CacheDirectory => CreateDirectory(Path.Combine(AppDataDirectory, "cache"));

        private static string CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }
    }

    /// <summary>
    /// Keys and values kept in SecureStorage.json in the app data folder. The file is read on each
    /// call and written on each change, so what the app stored is there on its next start.
    /// </summary>
    public static class SecureStorage
    {
        private static readonly object gate = new object();

        private static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "SecureStorage.json");

        /// <summary>The value stored under key, or null.</summary>
        public static Task<string> GetAsync(string key)
        {
            lock (gate)
            {
                Load().TryGetValue(key, out var value);
                return Task.FromResult(value);
            }
        }

        public static Task SetAsync(string key, string value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            lock (gate)
            {
                var values = Load();
                values[key] = value;
                Save(values);
            }
            return Task.CompletedTask;
        }

        /// <summary>Removes key; false when it was not there.</summary>
        public static bool Remove(string key)
        {
            lock (gate)
            {
                var values = Load();
                if (!values.Remove(key))
                    return false;
                Save(values);
                return true;
            }
        }

        public static void RemoveAll()
        {
            lock (gate)
                Save(new Dictionary<string, string>());
        }

        private static Dictionary<string, string> Load()
        {
            var path = FilePath;
            if (!File.Exists(path))
                return new Dictionary<string, string>();
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                ?? new Dictionary<string, string>();
        }

        private static void Save(Dictionary<string, string> values)
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
        }
    }
}
