using System.Collections.Generic;
using System.IO;
using LiteDB;

namespace BelriDor.Base.Cache
{
    /// <summary>
    /// One LiteDB cache database per account, in DataFolder\Cache\{accountId}.db, opened once and
    /// shared by every user of that account's cache.
    /// </summary>
    public static class Db
    {
        private static readonly Dictionary<int, LiteDatabase> Databases = new Dictionary<int, LiteDatabase>();

        public static LiteDatabase GetCacheDatabase(int accountId)
        {
            lock (Databases)
            {
                LiteDatabase db;
                if (!Databases.TryGetValue(accountId, out db))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(GetPath(accountId)));
                    db = new LiteDatabase(GetPath(accountId));
                    Databases[accountId] = db;
                }

                return db;
            }
        }

        /// <summary>
        /// Closes the database and deletes its file and LiteDB's log file beside it; the next
        /// GetCacheDatabase starts empty.
        /// </summary>
        public static void DeleteCacheDatabase(int accountId)
        {
            lock (Databases)
            {
                LiteDatabase db;
                if (Databases.TryGetValue(accountId, out db))
                {
                    db.Dispose();
                    Databases.Remove(accountId);
                }

                File.Delete(GetPath(accountId));
                File.Delete(GetPath(accountId, "-log"));
            }
        }

        private static string GetPath(int accountId, string suffix = "")
        {
            return Path.Combine(CommonHelper.DataFolder, "Cache", accountId + suffix + ".db");
        }
    }
}
