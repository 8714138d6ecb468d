using System;
using System.IO;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace DataAccessLayer.Tests
{
    // A new SQLite file in the temp folder, migrated as the example does; deleted on Dispose.
    public class TestDatabase : IDisposable
    {
        public string FilePath { get; } = Path.Combine(Path.GetTempPath(), "dal-" + Guid.NewGuid().ToString("N") + ".db");
        public string EFConnectionString { get; }

        public TestDatabase()
        {
            EFConnectionString = DALConfig.getEFConnectionString(FilePath);
            using var dbContext = new InfocenterDbContext(EFConnectionString);
            dbContext.Database.Migrate();
        }

        public void Dispose()
        {
            SqliteConnection.ClearAllPools();
            File.Delete(FilePath);
        }
    }
}
