/*
 * Keeps Akavache's SQLite blob cache types and its Registrations class referenced from a static
 * constructor, so a linker that strips unreferenced code leaves them in the build.
 */
using Akavache.Sqlite3;

namespace Brasavia.Mobile.App
{
    /// <summary>
    /// See https://docs.microsoft.com/en-us/xamarin/cross-platform/app-fundamentals/dependency-service/introduction
    /// 
    /// Used for any misc linker-preservations
    /// </summary>
    public static class LinkerPreserve
    {
        static LinkerPreserve()
        {
            _ = typeof(SQLitePersistentBlobCache).FullName;
            _ = typeof(SQLiteEncryptedBlobCache).FullName;

            _ = new Registrations();
        }
    }
}
