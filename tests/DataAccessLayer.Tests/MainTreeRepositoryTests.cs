/*
 * Tests the tree repository: a new database reads back as an empty root, a save is read back
 * unchanged, and saving replaces the single stored row instead of adding a new one.
 */
using System.Threading.Tasks;
using DataAccessLayer.MainTree;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace DataAccessLayer.Tests
{
    public class MainTreeRepositoryTests
    {
        [Fact]
        public async Task GetTree_StoresAnEmptyRootOnANewDatabase_AndSaveTreeOverwritesTheOneRow()
        {
            using var db = new TestDatabase();
            var repository = new MainTreeRepository(db.EFConnectionString);

            // A new database has no tree row, yet the read gives "<root />".
            Assert.Equal("<root />", await repository.GetTreeFromDBAsync());
            await repository.SaveTreeAsync("<root><node name=\"a\" /></root>");
            Assert.Equal("<root><node name=\"a\" /></root>", await repository.GetTreeFromDBAsync());

            using var dbContext = new InfocenterDbContext(db.EFConnectionString);
            // After a read and a save there is still one row, so saving overwrites rather than
            // appends.
            Assert.Equal(1, await dbContext.Trees.CountAsync());
        }

        [Fact]
        public async Task SaveTree_StoresAnEmptyStringAsAnEmptyRoot()
        {
            using var db = new TestDatabase();
            var repository = new MainTreeRepository(db.EFConnectionString);

            // An empty string is stored in a form that reads back as "<root />".
            await repository.SaveTreeAsync("");

            Assert.Equal("<root />", await repository.GetTreeFromDBAsync());
        }
    }
}
