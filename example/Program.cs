/*
 * Runs every repository of the data access layer against one SQLite file. Main builds an EF
 * connection string from the file path, brings the schema up to date, and then passes that same
 * string to each repository. It stores a tree, a folder holding one file, and a note, prints what
 * it reads back, and ends with a text search. It returns 0 on success and 1 on bad usage.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using DataAccessLayer.DetailTextNode;
using DataAccessLayer.FolderNode;
using DataAccessLayer.MainTree;
using Microsoft.EntityFrameworkCore;

namespace DataAccessLayer.Example
{
    // Plays the library's caller: stores a tree, a folder with a file and a note in the database
    // file given as the argument, then reads them back and searches them.
    public class Program
    {
        public static async Task<int> Main(string[] args)
        {
            // Exactly one argument is accepted, the database file path; any other count prints
            // usage and exits with code 1.
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: Example <database file>");
                return 1;
            }
            string EFConnectionString = DALConfig.getEFConnectionString(args[0]);
            using (var dbContext = new InfocenterDbContext(EFConnectionString))
            {
                // Migrate has to finish before any repository runs, because the repositories need
                // the tables to exist. The context is disposed straight away, since each
                // repository only needs the connection string.
                dbContext.Database.Migrate();
            }

            var treeRepository = new MainTreeRepository(EFConnectionString);
            await treeRepository.SaveTreeAsync("<root><folder path=\"/docs\" /><note path=\"/docs/todo\" /></root>");
            Console.WriteLine("tree: " + await treeRepository.GetTreeFromDBAsync());

            var folderRepository = new FolderRepository(EFConnectionString);
            await folderRepository.AddFolderAsync(new Folder() { Path = "/docs", Text = "project documents", ModifyTime = DateTime.Now });
            byte[] content = Encoding.UTF8.GetBytes("hello");
            // The file is attached by folder path, so the folder added just above must exist
            // first. The tests show that a file for an unknown folder returns 0 and stores
            // nothing.
            await folderRepository.AddFileOfFolderAsync("/docs", new DiskFile() { FilePath = "readme.txt", FileSize = content.Length, FileContent = content });
            var folder = await folderRepository.GetFolderWithoutFileInfosByPathAsync("/docs");
            Console.WriteLine("folder: " + folder?.Path + " \"" + folder?.Text + "\"");
            foreach (var fileInfo in await folderRepository.GetFileInfosOfFolderAsync("/docs"))
            {
                // The file infos are listed without their bytes, so each file's content is loaded
                // separately by its ID.
                byte[] stored = await folderRepository.getFileContentAsync(fileInfo.ID);
                Console.WriteLine("file: " + fileInfo.FilePath + " (" + fileInfo.FileSize + " bytes) \"" + Encoding.UTF8.GetString(stored) + "\"");
            }

            var detailTextRepository = new DetailTextRepository(EFConnectionString);
            await detailTextRepository.CreateAsync(new DetailText() { Path = "/docs/todo", Text = "write the project plan", ModifyTime = DateTime.Now });
            var note = await detailTextRepository.GetDataInfoObjectByPathAsync("/docs/todo");
            Console.WriteLine("note: " + note?.Path + " \"" + note?.Text + "\"");

            List<string> found = await new NodeDataSearchRepository().SearchDataNodeTextAsync("project", EFConnectionString);
            Console.WriteLine("search \"project\": " + string.Join(", ", found));
            return 0;
        }
    }
}
