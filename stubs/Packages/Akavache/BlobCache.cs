// Stands in for Akavache (the BlobCache object cache): the four caches, the object calls the app makes
// (InsertObject, GetObject, GetOrCreateObject, GetCreatedAt, Invalidate, InvalidateAll, Flush) with expiry,
// and Registrations.Start. Objects are kept as JSON text; InMemory only in memory, the persistent caches
// (Akavache.Sqlite3 stand-ins) also in files under StubData.Folder (BRASAVIA_DATA_DIR, else the temp folder).
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using Akavache.Sqlite3;
using Brasavia.Stub.Packages;
using Newtonsoft.Json;

namespace Akavache
{
    public interface IBlobCache : IDisposable
    {
        /// <summary>The kind that stored DateTime values are given when read back (null: as stored).</summary>
        DateTimeKind? ForcedDateTimeKind { get; set; }

        /// <summary>When the key was written, or null if it is not there.</summary>
        IObservable<DateTimeOffset?> GetCreatedAt(string key);

        IObservable<Unit> Flush();

        IObservable<Unit> Invalidate(string key);

        IObservable<Unit> InvalidateAll();
    }

    public static class BlobCache
    {
        private static IBlobCache _localMachine, _secure, _userAccount, _inMemory;

        public static string ApplicationName { get; set; } = "Default";

        public static IBlobCache LocalMachine
        {
            get => LazyInitializer.EnsureInitialized(ref _localMachine, () => new SQLitePersistentBlobCache(StubData.File("blobcache-localmachine.json")));
            set => _localMachine = value;
        }

        public static IBlobCache Secure
        {
            get => LazyInitializer.EnsureInitialized(ref _secure, () => new SQLiteEncryptedBlobCache(StubData.File("blobcache-secure.json")));
            set => _secure = value;
        }

        public static IBlobCache UserAccount
        {
            get => LazyInitializer.EnsureInitialized(ref _userAccount, () => new SQLitePersistentBlobCache(StubData.File("blobcache-useraccount.json")));
            set => _userAccount = value;
        }

        public static IBlobCache InMemory
        {
            get => LazyInitializer.EnsureInitialized(ref _inMemory, () => new InMemoryBlobCache());
            set => _inMemory = value;
        }
    }

    public static class Registrations
    {
        public static void Start(string applicationName)
        {
            BlobCache.ApplicationName = applicationName;
        }
    }

    /// <summary>Keeps entries in memory; the persistent caches derive from it and also save them.</summary>
    public class InMemoryBlobCache : IBlobCache
    {
        internal class Entry
        {
            public string Value;
            public DateTimeOffset CreatedAt;
            public DateTimeOffset? ExpiresAt;
        }

        internal Dictionary<string, Entry> Entries = new Dictionary<string, Entry>();

        public DateTimeKind? ForcedDateTimeKind { get; set; }

        private JsonSerializerSettings Settings => new JsonSerializerSettings
        {
            DateTimeZoneHandling = ForcedDateTimeKind == DateTimeKind.Local ? DateTimeZoneHandling.Local
                : ForcedDateTimeKind == DateTimeKind.Utc ? DateTimeZoneHandling.Utc
                : ForcedDateTimeKind == DateTimeKind.Unspecified ? DateTimeZoneHandling.Unspecified
                : DateTimeZoneHandling.RoundtripKind
        };

        internal IObservable<Unit> InsertObject<T>(string key, T value, DateTimeOffset? absoluteExpiration)
        {
            var entry = new Entry
            {
                Value = JsonConvert.SerializeObject(value, Settings),
                CreatedAt = DateTimeOffset.Now,
                ExpiresAt = absoluteExpiration
            };
            return Change(() => Entries[key] = entry);
        }

        internal IObservable<T> GetObject<T>(string key)
        {
            var entry = Find(key);
            if (entry == null)
            {
                return Observable.Throw<T>(new KeyNotFoundException($"The given key '{key}' was not present in the cache."));
            }
            try
            {
                return Observable.Return(JsonConvert.DeserializeObject<T>(entry.Value, Settings));
            }
            catch (Exception e)
            {
                return Observable.Throw<T>(e);
            }
        }

        public IObservable<DateTimeOffset?> GetCreatedAt(string key) => Observable.Return(Find(key)?.CreatedAt);

        public IObservable<Unit> Flush() => Change(() => { });

        public IObservable<Unit> Invalidate(string key) => Change(() => Entries.Remove(key));

        public IObservable<Unit> InvalidateAll() => Change(() => Entries.Clear());

        public void Dispose() => Flush();

        /// <summary>The entry, or null if it is missing or expired (an expired one is removed).</summary>
        private Entry Find(string key)
        {
            lock (Entries)
            {
                if (!Entries.TryGetValue(key, out var entry))
                {
                    return null;
                }
                if (entry.ExpiresAt is DateTimeOffset expires && expires <= DateTimeOffset.Now)
                {
                    Entries.Remove(key);
                    Save();
                    return null;
                }
                return entry;
            }
        }

        private IObservable<Unit> Change(Action change)
        {
            try
            {
                lock (Entries)
                {
                    change();
                    Save();
                }
                return Observable.Return(Unit.Default);
            }
            catch (Exception e)
            {
                return Observable.Throw<Unit>(e);
            }
        }

        /// <summary>Called under the lock after every change.</summary>
        internal virtual void Save()
        {
        }
    }

    public static class JsonSerializationMixin
    {
        private static InMemoryBlobCache Of(IBlobCache blobCache) =>
            blobCache as InMemoryBlobCache ?? throw new NotSupportedException("Only the stand-in caches are supported.");

        public static IObservable<Unit> InsertObject<T>(this IBlobCache blobCache, string key, T value, DateTimeOffset? absoluteExpiration = null) =>
            Of(blobCache).InsertObject(key, value, absoluteExpiration);

        public static IObservable<Unit> InsertObject<T>(this IBlobCache blobCache, string key, T value, TimeSpan expiration) =>
            Of(blobCache).InsertObject(key, value, DateTimeOffset.Now + expiration);

        /// <summary>Fails with KeyNotFoundException when the key is missing or expired.</summary>
        public static IObservable<T> GetObject<T>(this IBlobCache blobCache, string key) => Of(blobCache).GetObject<T>(key);

        /// <summary>The stored object, or else the one fetchFunc makes, which is then stored.</summary>
        public static IObservable<T> GetOrCreateObject<T>(this IBlobCache blobCache, string key, Func<T> fetchFunc) =>
            blobCache.GetObject<T>(key).Catch<T, KeyNotFoundException>(_ =>
            {
                var value = fetchFunc();
                return blobCache.InsertObject(key, value).Select(__ => value);
            });
    }
}
