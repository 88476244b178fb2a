using System;
using System.IO;
using SQLite;
using Xamarin.Essentials;

namespace SysaVo.Models
{
    public static class DBConstants
    {
        public const string DatabaseFilename = "KSISQLite.db3";

        public const SQLiteOpenFlags Flags =
            // open the database in read/write mode
            SQLiteOpenFlags.ReadWrite |
            // create the database if it doesn't exist
            SQLiteOpenFlags.Create |
            // enable multi-threaded database access
            SQLiteOpenFlags.SharedCache;

        /// <summary>
        /// Recomputed on every read from the app's data directory. Changing DatabaseFilename points
        /// at another file, which the Create flag makes on first open.
        /// </summary>
        public static string DatabasePath
        {
            get
            {
                var basePath = FileSystem.AppDataDirectory;
                var personalFolder = Path.Combine(basePath, DatabaseFilename);
                return personalFolder;
            }
        }
    }
}
