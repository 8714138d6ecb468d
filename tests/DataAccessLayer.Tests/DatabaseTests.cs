/*
 * Checks that a freshly migrated file holds exactly the expected tables and index, and that
 * calling Migrate a second time adds or changes nothing.
 */
using System.Collections.Generic;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace DataAccessLayer.Tests
{
    public class DatabaseTests
    {
        private static List<string> SchemaObjects(string EFConnectionString)
        {
            var names = new List<string>();
            using var connection = new SqliteConnection(EFConnectionString);
            connection.Open();
            using var command = connection.CreateCommand();
            // Lists user tables and indexes, skipping SQLite's own objects and any whose name
            // starts with two underscores, such as EF's migration history. Sorting by name makes
            // the list directly comparable.
            command.CommandText = "SELECT name FROM sqlite_master WHERE type IN ('table', 'index') AND name NOT LIKE 'sqlite_%' AND substr(name, 1, 2) <> '__' ORDER BY name";
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                names.Add(reader.GetString(0));
            }
            return names;
        }

        [Fact]
        public void Migrate_CreatesTheSchemaOnANewFile_AndASecondMigrateChangesNothing()
        {
            using var db = new TestDatabase();
            var schema = SchemaObjects(db.EFConnectionString);
            // SQLite's default binary ordering puts uppercase names first, so the lowercase "tree"
            // sorts last.
            Assert.Equal(new[] { "DetailText", "DiskFile", "Folder", "IX_DiskFile_FolderID", "tree" }, schema);

            using (var dbContext = new InfocenterDbContext(db.EFConnectionString))
            {
                dbContext.Database.Migrate();
                // TestDatabase has already migrated, so this call finds one applied migration and
                // none pending.
                Assert.Single(dbContext.Database.GetAppliedMigrations());
                Assert.Empty(dbContext.Database.GetPendingMigrations());
            }
            Assert.Equal(schema, SchemaObjects(db.EFConnectionString));
        }
    }
}
