/*
 * Tests the folder repository on a new migrated file per test. It covers adding, updating and
 * reading folders with or without their files, and adding, listing, reading and deleting a
 * folder's files. It also covers moving a folder and its children by path and deleting folders
 * together with their files. Row counts are read straight from the tables, so leftover rows show
 * up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using DataAccessLayer.FolderNode;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace DataAccessLayer.Tests
{
    public class FolderRepositoryTests
    {
        /// <summary>
        /// FileSize is taken from the UTF-8 byte length. AddTime stays at the DateTime default.
        /// </summary>
        private static DiskFile File(string path, string content)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(content);
            return new DiskFile() { FilePath = path, FileSize = bytes.Length, FileContent = bytes };
        }

        /// <summary>
        /// Uses a fresh context rather than the repository, so the counts reflect what is actually
        /// in the tables.
        /// </summary>
        private static async Task<(int folders, int files)> CountRows(TestDatabase db)
        {
            using var dbContext = new InfocenterDbContext(db.EFConnectionString);
            return (await dbContext.Folders.CountAsync(), await dbContext.DiskFiles.CountAsync());
        }

        /// <summary>
        /// Each path gets one folder and one file, whose content is the path itself. So n paths
        /// give n folder rows and n file rows, which the later counts such as (2, 2) and (7, 7)
        /// depend on.
        /// </summary>
        private static async Task<FolderRepository> RepositoryWithFolders(TestDatabase db, params string[] paths)
        {
            var repository = new FolderRepository(db.EFConnectionString);
            foreach (var path in paths)
            {
                await repository.AddFolderAsync(new Folder() { Path = path, Text = "text of " + path });
                await repository.AddFileOfFolderAsync(path, File(path + "/file.txt", path));
            }
            return repository;
        }

        [Fact]
        public async Task Folders_AreAddedUpdatedAndRead_WithOrWithoutTheirFiles()
        {
            using var db = new TestDatabase();
            var repository = new FolderRepository(db.EFConnectionString);

            Assert.Equal(1, await repository.AddFolderAsync(new Folder() { Path = "/a", Text = "old" }));
            var folder = await repository.GetFolderWithoutFileInfosByPathAsync("/a");
            folder!.Text = "new";
            // Path is changed here, but the folder is found again under "/a" with the new Text and
            // ModifyTime. This shows that UpdateFolderAsync writes those two fields and leaves
            // Path unchanged.
            folder.Path = "/ignored";
            folder.ModifyTime = new DateTime(2026, 1, 2);
            Assert.Equal(1, await repository.UpdateFolderAsync(folder));
            await repository.AddFileOfFolderAsync("/a", File("one.txt", "1"));

            var withoutFiles = await repository.GetFolderWithoutFileInfosByPathAsync("/a");
            Assert.Equal("new", withoutFiles!.Text);
            Assert.Equal(new DateTime(2026, 1, 2), withoutFiles.ModifyTime);
            // A file was added above, yet this read gives an empty DiskFiles collection, not null.
            Assert.Empty(withoutFiles.DiskFiles);
            var withFiles = await repository.GetFolderWithFilesByPathAsync("/a");
            Assert.Equal("one.txt", Assert.Single(withFiles!.DiskFiles).FilePath);
            Assert.Single(Assert.Single(await repository.GetAllFolderWithItsDiskFileAsync()).DiskFiles);
            Assert.Empty(Assert.Single(await repository.GetAllFolderWithoutItsDiskFileAsync()).DiskFiles);
        }

        [Fact]
        public async Task NullEmptyOrUnknownFolders_ChangeAndReturnNothing()
        {
            using var db = new TestDatabase();
            var repository = new FolderRepository(db.EFConnectionString);

            // A null folder, for add or update, returns 0.
            Assert.Equal(0, await repository.AddFolderAsync(null));
            Assert.Equal(0, await repository.UpdateFolderAsync(null));
            // An ID that matches no row returns 0, and no row is inserted.
            Assert.Equal(0, await repository.UpdateFolderAsync(new Folder() { ID = 42, Path = "/a" }));
            Assert.Null(await repository.GetFolderWithFilesByPathAsync(""));
            Assert.Null(await repository.GetFolderWithoutFileInfosByPathAsync(""));
            Assert.Empty(await repository.GetFileInfosOfFolderAsync(""));
            Assert.Equal(0, await repository.AddFileOfFolderAsync("", File("a.txt", "a")));
            // A file for an unknown folder is not stored as a row without a folder. The call
            // returns 0.
            Assert.Equal(0, await repository.AddFileOfFolderAsync("/none", File("a.txt", "a")));
            // This call returns no value, so only the final row count of (0, 0) shows that nothing
            // was stored.
            await repository.AddFilesOfFolderDBAsync("/none", new List<DiskFile>() { File("b.txt", "b") });
            // An unknown file ID gives null instead of bytes.
            Assert.Null(await repository.getFileContentAsync(42));
            Assert.Equal((0, 0), await CountRows(db));
        }

        [Fact]
        public async Task AFoldersFiles_AreAddedListedReadAndDeleted()
        {
            using var db = new TestDatabase();
            var repository = new FolderRepository(db.EFConnectionString);
            await repository.AddFolderAsync(new Folder() { Path = "/a" });
            // DBFileInfo carries no content. toDiskFile combines it with the bytes, and its
            // AddTime is kept, as the check below confirms.
            var info = new DBFileInfo() { FilePath = "one.txt", FileSize = 1, AddTime = new DateTime(2026, 3, 4) };

            Assert.Equal(1, await repository.AddFileOfFolderAsync("/a", DBFileInfo.toDiskFile(info, Encoding.UTF8.GetBytes("1"))));
            await repository.AddFilesOfFolderDBAsync("/a", new List<DiskFile>() { File("two.txt", "22"), File("three.txt", "333") });
            var infos = (await repository.GetFileInfosOfFolderAsync("/a")).ToList();
            // The names are sorted because the order in which files are returned is not fixed.
            Assert.Equal(new[] { "one.txt", "three.txt", "two.txt" }, infos.Select(i => i.FilePath).OrderBy(p => p));
            var one = infos.Single(i => i.FilePath == "one.txt");
            Assert.Equal(new DateTime(2026, 3, 4), one.AddTime);
            Assert.Equal("22", Encoding.UTF8.GetString(await repository.getFileContentAsync(infos.Single(i => i.FilePath == "two.txt").ID)));

            await repository.DeleteFileOfFolderDBAsync("/a", one.ID);
            Assert.Equal(2, (await repository.GetFileInfosOfFolderAsync("/a")).Count);
            // The list still holds the ID of "one.txt", which was already deleted. The other two
            // are removed without error, and the folder row stays, giving (1, 0).
            await repository.DeleteFilesOfFolderAsync("/a", infos.Select(i => i.ID).ToList());
            Assert.Empty(await repository.GetFileInfosOfFolderAsync("/a"));
            Assert.Equal((1, 0), await CountRows(db));
        }

        [Fact]
        public async Task DeleteFilesOfFolder_IgnoresFilesOfAnotherFolder()
        {
            using var db = new TestDatabase();
            var repository = await RepositoryWithFolders(db, "/a", "/b");
            var fileOfB = Assert.Single(await repository.GetFileInfosOfFolderAsync("/b"));

            // The ID belongs to a file of "/b", so deleting it through "/a" changes nothing. Both
            // files remain.
            await repository.DeleteFilesOfFolderAsync("/a", new List<int>() { fileOfB.ID });

            Assert.Single(await repository.GetFileInfosOfFolderAsync("/a"));
            Assert.Equal((2, 2), await CountRows(db));
        }

        [Fact]
        public async Task AFolderAndItsChildren_AreMovedToANewPath_ThenDeletedWithTheirFiles()
        {
            using var db = new TestDatabase();
            // Seven folders, each with one file, give 7 + 7 rows. "/ab", "/xy" and "/X/y" only
            // look like relatives of "/a" or "/x".
            var repository = await RepositoryWithFolders(db, "/a", "/a/b", "/a/b/a", "/a/c", "/ab", "/xy", "/X/y");

            // "/a", "/a/b", "/a/b/a" and "/a/c" become "/x", "/x/b", "/x/b/a" and "/x/c". "/ab"
            // does not move, and the existing "/xy" and "/X/y" are untouched.
            await repository.UpdateNodePathsAsync("/a", "/x");
            Assert.Equal(new[] { "/X/y", "/ab", "/x", "/x/b", "/x/b/a", "/x/c", "/xy" }, (await repository.GetAllFolderWithoutItsDiskFileAsync()).Select(f => f.Path).OrderBy(p => p, StringComparer.Ordinal));
            // Files are linked by FolderID, not by path, so they follow their folder to its new
            // path.
            Assert.Single(await repository.GetFileInfosOfFolderAsync("/x/b"));

            // Only the exact folder and its one file are removed, giving 2. That takes the counts
            // from (7, 7) to (6, 6).
            Assert.Equal(2, await repository.DeleteFolderDBAsync("/x/c"));
            Assert.Equal((6, 6), await CountRows(db));
            // Removes "/x", "/x/b" and "/x/b/a" with their three files, giving 6. "/xy" is not a
            // child of "/x".
            Assert.Equal(6, await repository.DeleteFolderDBAndItsChildByPathAsync("/x"));
            Assert.Equal(0, await repository.DeleteFolderDBAndItsChildByPathAsync(""));
            Assert.Equal(new[] { "/X/y", "/ab", "/xy" }, (await repository.GetAllFolderWithoutItsDiskFileAsync()).Select(f => f.Path).OrderBy(p => p, StringComparer.Ordinal));
            Assert.Equal((3, 3), await CountRows(db));
        }

        [Fact]
        public async Task DeleteAllFolderRecords_DeletesFoldersThatHoldFiles_WithTheirFiles()
        {
            using var db = new TestDatabase();
            var repository = await RepositoryWithFolders(db, "/a", "/b");

            // The result counts both kinds of row: 2 folders plus 2 files gives 4.
            Assert.Equal(4, await repository.DeleteAllFolderRecordsAsync());

            Assert.Equal((0, 0), await CountRows(db));
        }
    }
}
