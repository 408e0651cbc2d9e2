// Stands in for Xamarin.Essentials' Preferences, SecureStorage and FileSystem, kept on this machine in
// StubData.Folder (BRASAVIA_DATA_DIR, else the temp folder): preferences.json, securestorage.json (not
// encrypted here), and the folders appdata/ and cache/.
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Brasavia.Stub.Packages;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        private const string File = "preferences.json";
        private static readonly object _lock = new object();

        public static bool ContainsKey(string key, string sharedName) => Read(sharedName, s => s.ContainsKey(key));

        public static string Get(string key, string defaultValue, string sharedName) =>
            Read(sharedName, s => s.TryGetValue(key, out var value) ? value : defaultValue);

        /// <summary>
        /// A null value is stored as a null entry in this stub, whereas Xamarin.Essentials removes
        /// the key when Set is given null.
        /// </summary>
        public static void Set(string key, string value, string sharedName) => Change(sharedName, s => s[key] = value);

        public static void Remove(string key, string sharedName) => Change(sharedName, s => s.Remove(key));

        public static void Clear(string sharedName) => Change(sharedName, s => s.Clear());

        private static T Read<T>(string sharedName, System.Func<Dictionary<string, string>, T> read)
        {
            lock (_lock)
            {
                var all = StubData.Read<Dictionary<string, Dictionary<string, string>>>(File);
                return read(all.TryGetValue(sharedName ?? "", out var shared) ? shared : new Dictionary<string, string>());
            }
        }

        private static void Change(string sharedName, System.Action<Dictionary<string, string>> change)
        {
            lock (_lock)
            {
                var all = StubData.Read<Dictionary<string, Dictionary<string, string>>>(File);
                if (!all.TryGetValue(sharedName ?? "", out var shared))
                {
                    all[sharedName ?? ""] = shared = new Dictionary<string, string>();
                }
                change(shared);
                StubData.Write(File, all);
            }
        }
    }

    public static class SecureStorage
    {
        private const string File = "securestorage.json";
        private static readonly object _lock = new object();

        /// <summary>The value, or null when the key is not stored.</summary>
        public static Task<string> GetAsync(string key)
        {
            lock (_lock)
            {
                return Task.FromResult(StubData.Read<Dictionary<string, string>>(File).TryGetValue(key, out var value) ? value : null);
            }
        }

        /// <summary>
        /// This stub checks no arguments, so a blank key or a null value is stored, whereas
        /// Xamarin.Essentials throws ArgumentNullException for either.
        /// </summary>
        public static Task SetAsync(string key, string value)
        {
            lock (_lock)
            {
                var all = StubData.Read<Dictionary<string, string>>(File);
                all[key] = value;
                StubData.Write(File, all);
            }
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            lock (_lock)
            {
                var all = StubData.Read<Dictionary<string, string>>(File);
                var removed = all.Remove(key);
                StubData.Write(File, all);
                return removed;
            }
        }

        public static void RemoveAll()
        {
            lock (_lock)
            {
                StubData.Write(File, new Dictionary<string, string>());
            }
        }
    }

    public static class FileSystem
    {
        public static string AppDataDirectory => Directory.CreateDirectory(StubData.File("appdata")).FullName;

        public static string CacheDirectory => Directory.CreateDirectory(StubData.File("cache")).FullName;
    }
}
