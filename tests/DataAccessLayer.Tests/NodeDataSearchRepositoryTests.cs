/*
 * Tests the text search over notes and folders. It stores matching, non-matching and text-less
 * rows of each kind, then checks which paths come back and in what order.
 */
using System;
using System.Threading.Tasks;
using DataAccessLayer.DetailTextNode;
using DataAccessLayer.FolderNode;
using Xunit;

namespace DataAccessLayer.Tests
{
    public class NodeDataSearchRepositoryTests
    {
        [Fact]
        public async Task Search_ReturnsThePathsOfMatchingNotes_ThenOfMatchingFolders()
        {
            using var db = new TestDatabase();
            var folders = new FolderRepository(db.EFConnectionString);
            // "/f1" contains "plan" inside a longer text. "/f2" does not match, and "/f3" has no
            // text at all, which the search must handle.
            await folders.AddFolderAsync(new Folder() { Path = "/f1", Text = "a plan for spring" });
            await folders.AddFolderAsync(new Folder() { Path = "/f2", Text = "nothing here" });
            await folders.AddFolderAsync(new Folder() { Path = "/f3" });
            var notes = new DetailTextRepository(db.EFConnectionString);
            // "/n1" matches exactly, "/n2" has null text, and "/n3" matches only as part of
            // "planet", which shows that matching is by substring.
            await notes.CreateAsync(new DetailText() { Path = "/n1", Text = "plan", ModifyTime = DateTime.Now });
            await notes.CreateAsync(new DetailText() { Path = "/n2", ModifyTime = DateTime.Now });
            await notes.CreateAsync(new DetailText() { Path = "/n3", Text = "the planet", ModifyTime = DateTime.Now });

            var search = new NodeDataSearchRepository();

            // The expected list puts the matching notes first in the order they were added, then
            // the matching folder.
            Assert.Equal(new[] { "/n1", "/n3", "/f1" }, await search.SearchDataNodeTextAsync("plan", db.EFConnectionString));
            Assert.Empty(await search.SearchDataNodeTextAsync("absent", db.EFConnectionString));
        }
    }
}
