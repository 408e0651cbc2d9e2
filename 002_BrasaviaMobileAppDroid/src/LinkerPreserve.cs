/*
 * Keeps the two Akavache SQLite blob cache types and SelectMarketView referenced so the Android
 * linker does not strip them; the static constructor and Init touch the same three types, and
 * MainActivity calls Init during startup.
 */
using Akavache.Sqlite3;
using Android.Runtime;
using Brasavia.Mobile.App.Features.Startup;

namespace Brasavia.Mobile.App.Droid
{
    [Preserve(AllMembers = true)]
    public static class LinkerPreserve
    {
        [Preserve]
        static LinkerPreserve()
        {
            var persistentCache = typeof(SQLitePersistentBlobCache).FullName;
            var encryptedCache = typeof(SQLiteEncryptedBlobCache).FullName;
            var selectMarketView = typeof(SelectMarketView);
        }

        [Preserve]
        public static void Init()
        {
            var persistentCache = typeof(SQLitePersistentBlobCache).FullName;
            var encryptedCache = typeof(SQLiteEncryptedBlobCache).FullName;
            var selectMarketView = typeof(SelectMarketView);
        }
    }
}
