/*
 * Tests the note repository on a new migrated file per test. It covers create, read, update and
 * delete by path or ID, the return codes for null, empty or unknown input, and moving or deleting
 * a node together with its children by path.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DataAccessLayer.DetailTextNode;
using Xunit;

namespace DataAccessLayer.Tests
{
    public class DetailTextRepositoryTests
    {
        private static DetailText Note(string path, string text)
        {
            // A fixed ModifyTime keeps the rows the same on every run.
            return new DetailText() { Path = path, Text = text, ModifyTime = new DateTime(2026, 1, 2, 3, 4, 5) };
        }

        [Fact]
        public async Task Notes_AreCreatedReadUpdatedAndDeleted()
        {
            using var db = new TestDatabase();
            var repository = new DetailTextRepository(db.EFConnectionString);

            // CreateAsync returns the number of rows saved, so 1 for each note.
            Assert.Equal(1, await repository.CreateAsync(Note("/a", "first")));
            Assert.Equal(1, await repository.CreateAsync(Note("/b", "second")));
            var note = await repository.GetDataInfoObjectByPathAsync("/a");
            Assert.NotNull(note);
            Assert.Equal("first", note!.Text);

            note.Text = "changed";
            note.RTFText = new byte[] { 1, 2 };
            // The update writes both the plain text and the RTF bytes, which the next read
            // confirms.
            Assert.Equal(1, await repository.UpdateAsync(note));
            var updated = await repository.GetDataInfoObjectByPathAsync("/a");
            Assert.Equal("changed", updated!.Text);
            Assert.Equal(new byte[] { 1, 2 }, updated.RTFText);
            Assert.Equal(2, (await repository.GetAllAsync()).Count);

            // After deleting "/a" by its ID, only "/b" remains.
            Assert.Equal(1, await repository.DeleteAsync(note.ID));
            Assert.Equal(new[] { "/b" }, (await repository.GetAllAsync()).Select(n => n.Path));
            await repository.DeleteAll();
            Assert.Empty(await repository.GetAllAsync());
        }

        [Fact]
        public async Task NullEmptyOrUnknownArguments_ChangeNothing()
        {
            using var db = new TestDatabase();
            var repository = new DetailTextRepository(db.EFConnectionString);

            // A null note gives -1 from CreateAsync but 0 from UpdateAsync, so the two methods
            // signal bad input differently.
            Assert.Equal(-1, await repository.CreateAsync(null!));
            Assert.Equal(0, await repository.UpdateAsync(null!));
            // A note that was never saved has ID 0, matches no row, and is not inserted, so the
            // result is 0.
            Assert.Equal(0, await repository.UpdateAsync(Note("/a", "no such row")));
            Assert.Equal(0, await repository.DeleteAsync(42));
            Assert.Null(await repository.GetDataInfoObjectByPathAsync(""));
            Assert.Null(await repository.GetDataInfoObjectByPathAsync("/missing"));
            Assert.Empty(await repository.GetAllAsync());
        }

        [Fact]
        public async Task ANodeAndItsChildren_AreMovedToANewPath_ThenDeleted()
        {
            using var db = new TestDatabase();
            var repository = new DetailTextRepository(db.EFConnectionString);
            // These paths test how prefixes are matched. "/a/b/a" is a child, "/ab" shares the
            // text but is not a child, "/A/b" differs only in case, and "/_" and "/_b" check that
            // the underscore is matched literally.
            await repository.CreateAsync(Note("/a", "node"));
            await repository.CreateAsync(Note("/a/b/a", "child"));
            await repository.CreateAsync(Note("/ab", "sibling"));
            await repository.CreateAsync(Note("/A/b", "case"));
            await repository.CreateAsync(Note("/_", "other"));
            await repository.CreateAsync(Note("/_b", "another"));

            // Only the leading "/a" is replaced. "/a" becomes "/x" and "/a/b/a" becomes "/x/b/a",
            // keeping its trailing "a". The other four paths stay unchanged.
            await repository.UpdateNodePathsAsync("/a", "/x");
            Assert.Equal(new[] { "/A/b", "/_", "/_b", "/ab", "/x", "/x/b/a" }, (await repository.GetAllAsync()).Select(n => n.Path).OrderBy(p => p, StringComparer.Ordinal));

            // Deleting "/_" removes only itself, so 1; "/_b" is not its child.
            Assert.Equal(1, await repository.DeleteNodeAndItsChildAsync("/_"));
            // Removes "/x" and "/x/b/a", so the count is 2.
            Assert.Equal(2, await repository.DeleteNodeAndItsChildAsync("/x"));
            // An empty path matches nothing and returns 0.
            Assert.Equal(0, await repository.DeleteNodeAndItsChildAsync(""));
            Assert.Equal(new[] { "/A/b", "/_b", "/ab" }, (await repository.GetAllAsync()).Select(n => n.Path).OrderBy(p => p, StringComparer.Ordinal));
        }
    }
}
