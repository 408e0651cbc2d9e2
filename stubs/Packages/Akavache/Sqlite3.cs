// Stands in for Akavache.Sqlite3: the persistent caches (kept as one JSON file each instead of a SQLite
// database; the "encrypted" one is not encrypted here) and the Registrations type the linker hints name.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Akavache.Sqlite3
{
    public class SQLitePersistentBlobCache : InMemoryBlobCache
    {
        private readonly string _file;

        public SQLitePersistentBlobCache(string databaseFile)
        {
            _file = databaseFile;
            if (File.Exists(_file))
            {
                try
                {
                    Entries = JsonConvert.DeserializeObject<Dictionary<string, Entry>>(File.ReadAllText(_file)) ?? Entries;
                }
                catch (JsonException)
                {
                    // An unreadable file starts an empty cache, as a damaged database would be recreated.
                }
            }
        }

        internal override void Save()
        {
            File.WriteAllText(_file, JsonConvert.SerializeObject(Entries, Formatting.Indented));
        }
    }

    public class SQLiteEncryptedBlobCache : SQLitePersistentBlobCache
    {
        public SQLiteEncryptedBlobCache(string databaseFile)
            : base(databaseFile)
        {
        }
    }

    /// <summary>Nothing to register here: the caches are made by BlobCache.</summary>
    public class Registrations
    {
    }
}
