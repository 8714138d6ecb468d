/*
 * Keeps Folder rows and the DiskFile rows they own, looked up by a slash-separated Path, with each
 * call opening and disposing its own InfocenterDbContext. Folders are added, renamed together with
 * their subtree, updated in their text fields or deleted. Files are attached through a folder's
 * DiskFiles collection, which sets each file's foreign key on save. Deletes load a folder with its
 * files and mark each file Deleted before removing the folder. Reads come with or without the
 * folder's files, and loading files also loads their stored content.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;

namespace DataAccessLayer.FolderNode
{
    public class FolderRepository
    {
        /// <summary>
        /// Stored once and used to create a new context in each method.
        /// </summary>
        private string EFConnectionString = "";
        public FolderRepository(string EFConnectionString)
        {
            this.EFConnectionString = EFConnectionString;
        }

        //修改数据库文件夹结点的路径
        public async Task UpdateNodePathsAsync(string oldPath, string newPath)
        {
            if (string.IsNullOrEmpty(oldPath))
                return;
            using var dbContext = new InfocenterDbContext(EFConnectionString);
            {
                // The folder itself and the folders below it ("a" and "a/..." but not "ab" or
                // "A/...": substr compares case, where StartsWith's LIKE would not) get the new
                // path in front; the rest of each path stays as it was.
                var needChangePathItems = dbContext.Folders.Where(item => item.Path == oldPath || item.Path.Substring(0, oldPath.Length + 1) == oldPath + "/");
                foreach (var item in await needChangePathItems.ToListAsync())
                {
                    // Example: oldPath "a", newPath "b" turns "a" into "b" and "a/x/y" into
                    // "b/x/y"; oldPath's characters are dropped and newPath is put in front.
                    item.Path = newPath + item.Path.Substring(oldPath.Length);
                }
                // One SaveChangesAsync writes every rewritten path together.
                await dbContext.SaveChangesAsync();
            }
        }
        //添加一个folder
        public async Task<int> AddFolderAsync(Folder? FolderObj)
        {
            // Returns 0 for null. Otherwise it returns the rows written, which also counts any
            // DiskFiles already in the folder's list, since they are inserted with it.
            if (FolderObj == null)
                return 0;
            using var dbContext = new InfocenterDbContext(EFConnectionString);
            {
                dbContext.Folders.Add(FolderObj);
                return await dbContext.SaveChangesAsync();
            }
        }

        //更新一个folder
        public async Task<int> UpdateFolderAsync(Folder? folder)
        {
            if (folder == null)
                return 0;
            using var dbContext = new InfocenterDbContext(EFConnectionString);
            {
                // Path and DiskFiles are not copied: in this class paths change only through
                // UpdateNodePathsAsync, and files change through the add and delete methods.
                var folderInDb = await dbContext.Folders.FirstOrDefaultAsync(p => p.ID == folder.ID);
                if (folderInDb != null)
                {
                    folderInDb.ModifyTime = folder.ModifyTime;
                    folderInDb.Text = folder.Text;
                    folderInDb.RTFText = folder.RTFText;
                    // Returns 0 when no folder has that ID, or when the three copied values equal
                    // the stored ones.
                    return await dbContext.SaveChangesAsync();
                }
                else
                {
                    return 0;
                }
            }
        }

        //获取所有的folder实例(带DiskFiles文件名列表)
        public async Task<List<Folder>> GetAllFolderWithItsDiskFileAsync()
        {
            using var dbContext = new InfocenterDbContext(EFConnectionString);
            {
                // Include loads every file of every folder, FileContent bytes included.
                return await dbContext.Folders
                     .Include("DiskFiles") // 关联相关DiskFiles
                     .ToListAsync();
            }
        }

        //获取所有的folder实例(不带diskFileInfos)
        public async Task<List<Folder>> GetAllFolderWithoutItsDiskFileAsync()
        {
            using var dbContext = new InfocenterDbContext(EFConnectionString);
            {
                // The returned folders have empty DiskFiles lists, because the files are not
                // loaded.
                return await dbContext.Folders
                    .ToListAsync();
            }
        }

        //使用路径查找某一个文件夹
        public async Task<Folder?> GetFolderWithFilesByPathAsync(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            else
            {
                using var dbContext = new InfocenterDbContext(EFConnectionString);
                {
                    // Returns the first folder with exactly this path, with its files and their
                    // content, or null when there is none.
                    return await dbContext.Folders.Include("DiskFiles").FirstOrDefaultAsync(p => p.Path == path);
                }
            }
        }

        //使用路径查找某一个文件夹(不带filesIDs)。一般来说应该使用这个，因为取得数据库里面的文件ID列表信息，其实没啥用
        public async Task<Folder?> GetFolderWithoutFileInfosByPathAsync(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            else
            {
                using var dbContext = new InfocenterDbContext(EFConnectionString);
                {
                    // Same lookup, but DiskFiles comes back empty.
                    return await dbContext.Folders.FirstOrDefaultAsync(p => p.Path == path);
                }
            }
        }

        //获取一个文件夹里面包含的文件列表
        public async Task<ObservableCollection<DBFileInfo>> GetFileInfosOfFolderAsync(string path)
        {
            // Returned empty, not null, when the path is empty or no folder matches.
            ObservableCollection<DBFileInfo> fileInfos = new ObservableCollection<DBFileInfo>();
            if (string.IsNullOrEmpty(path))
            {
                return fileInfos;
            }
            else
            {
                using var dbContext = new InfocenterDbContext(EFConnectionString);
                {
                    // The files are loaded with their content, but only ID, path, size and add
                    // time are copied out, so the collection holds no bytes.
                    var folder = await dbContext.Folders.Include("DiskFiles").Where(folder => folder.Path == path).FirstOrDefaultAsync();
                    if (folder != null)
                    {
                        foreach (var file in folder.DiskFiles)
                        {//获取文件名、ID、添加时间、文件大小等信息
                            fileInfos.Add(new DBFileInfo() { AddTime = file.AddTime, FilePath = file.FilePath, FileSize = file.FileSize, ID = file.ID });
                        }
                    }
                    return fileInfos;
                }
            }
        }

        // return value > 0 means successfully
        // "folderDBPath" is the path of a folder
        // "file" is the file will be add to the "folder
        public async Task<int> AddFileOfFolderAsync(string folderDBPath, DiskFile? file)
        {
            if (string.IsNullOrEmpty(folderDBPath) || file == null)
            {
                return 0;
            }
            else
            {
                using var dbContext = new InfocenterDbContext(EFConnectionString);
                {
                    // Returns 0 when no folder has the path. Otherwise it returns the rows
                    // written, including the new file row, whose FolderID is set from the folder
                    // on save.
                    var folder = await dbContext.Folders.FirstOrDefaultAsync(p => p.Path == folderDBPath);
                    if (folder == null)
                    {
                        return 0;
                    }
                    folder.DiskFiles.Add(file);
                    return await dbContext.SaveChangesAsync();
                }
            }
        }

        // "FolderDBPath" is the path of a folder
        // "files" is the file will be add to the "folder
        public async Task AddFilesOfFolderDBAsync(string FolderDBPath, List<DiskFile> files)
        {
            if (string.IsNullOrEmpty(FolderDBPath) || files == null || files.Count == 0)
            {
                return;
            }
            else
            {
                using var dbContext = new InfocenterDbContext(EFConnectionString);
                {
                    var folder = await dbContext.Folders.FirstOrDefaultAsync(p => p.Path == FolderDBPath);
                    if (folder == null)
                    {
                        return;
                    }
                    // All files are inserted by the single save below, each linked to the folder.
                    foreach (var file in files)
                    {
                        folder.DiskFiles.Add(file);
                    }
                    await dbContext.SaveChangesAsync();
                    return;
                }
            }
        }
        //输入一个项目的xml的folder元素结点的路径，删除对应路径下的数据库记录
        public async Task<int> DeleteFolderDBAndItsChildByPathAsync(string path)
        {
            if (string.IsNullOrEmpty(path))
                return 0;
            using var dbContext = new InfocenterDbContext(EFConnectionString);
            {
                // The folder and the folders below it, matched as in the rename; an empty path
                // deletes nothing.
                var subNodes = dbContext.Folders.Include("DiskFiles").Where(folder => folder.Path == path || folder.Path.Substring(0, path.Length + 1) == path + "/");
                // Example: deleting "a", which has one file and a child "a/b" with two files,
                // removes five rows and returns 5.
                foreach (var subNode in await subNodes.ToListAsync())
                {
                    //手动级联删除文件记录
                    foreach (var file in subNode.DiskFiles.ToList())
                    {
                        // Marking files Deleted makes the save remove their rows; removing only
                        // the folder would leave them tracked with a cleared FolderID.
                        dbContext.Entry(file).State = EntityState.Deleted;
                    }
                    dbContext.Folders.Remove(subNode);
                }
                return await dbContext.SaveChangesAsync();
            }
        }
        //输入一个xml folder结点的路径，删除数据库对应路径的数据库记录
        public async Task<int> DeleteFolderDBAsync(string path)
        {
            using var dbContext = new InfocenterDbContext(EFConnectionString);
            {
                // Matches the exact path only, so folders below it keep their rows; every folder
                // with that path is removed, because Path has no unique index.
                var subNodes = dbContext.Folders.Include("DiskFiles").Where(folder => folder.Path == path);
                foreach (var subNode in await subNodes.ToListAsync())
                {
                    //手动级联删除文件记录
                    foreach (var file in subNode.DiskFiles.ToList())
                    {
                        dbContext.Entry(file).State = EntityState.Deleted;
                    }
                    dbContext.Folders.Remove(subNode);
                }
                return await dbContext.SaveChangesAsync();
            }
        }

        //删除所有的数据库记录
        public async Task<int> DeleteAllFolderRecordsAsync()
        {
            using var dbContext = new InfocenterDbContext(EFConnectionString);
            {
                // Files are loaded and deleted with their folders, so no file row keeps pointing
                // at a removed folder.
                var subNodes = dbContext.Folders.Include("DiskFiles");
                foreach (var subNode in await subNodes.ToListAsync())
                {
                    foreach (var file in subNode.DiskFiles.ToList())
                    {
                        dbContext.Entry(file).State = EntityState.Deleted;
                    }
                    dbContext.Folders.Remove(subNode);
                }
                // Returns the total of folder and file rows deleted, 0 on an empty table.
                return await dbContext.SaveChangesAsync();
            }
        }

        //同时指定文件夹名和文件ID，删除这个文件夹的这个文件记录
        public async Task DeleteFileOfFolderDBAsync(string folderDBPath, int fileID)
        {
            List<int> fileIDs = new List<int>();
            fileIDs.Add(fileID);
            // Sends a one-ID list through the batch delete, with the same checks and results.
            await DeleteFilesOfFolderAsync(folderDBPath, fileIDs);
        }
        //同时指定文件夹名和文件ID，批量删除这个文件夹的文件列表里面的文件记录
        public async Task DeleteFilesOfFolderAsync(string folderDBPath, List<int> fileIDs)
        {
            if (string.IsNullOrEmpty(folderDBPath) || fileIDs == null || fileIDs.Count == 0)
            {
                return;
            }
            else
            {
                using var dbContext = new InfocenterDbContext(EFConnectionString);
                {
                    var folder = await dbContext.Folders.Include("DiskFiles").FirstOrDefaultAsync(p => p.Path == folderDBPath);
                    if (folder == null)
                    {
                        return;
                    }
                    // Iterates over a copy, because the loop removes from folder.DiskFiles and
                    // changing a collection while enumerating it throws.
                    var files = folder.DiskFiles.ToList();
                    foreach (var file in files)
                    {
                        // Only this folder's files are touched: an ID not in it is skipped, and a
                        // repeated ID still deletes its file once.
                        if (fileIDs.IndexOf(file.ID) != -1)
                        {
                            //delete it !
                            folder.DiskFiles.Remove(file);
                            // Removing from the collection alone would only clear the file's
                            // FolderID, so the entry is also marked Deleted to drop the row.
                            dbContext.Entry(file).State = EntityState.Deleted;
                        }
                    }
                    await dbContext.SaveChangesAsync();
                    return;
                }
            }
        }

        //文件夹树节点选择某个文件夹后，右侧界面展现该文件夹的文件、右键菜单查看单个文件，右键菜单删除单个文件或删除文件列表里面的多个文件被选择时，需要取得专门的文件实例进行处理，此时调用这个方法。
        public async Task<byte[]> getFileContentAsync(int fileID)
        {
            using var dbContext = new InfocenterDbContext(EFConnectionString);
            {
                // Loads the whole DiskFile row to return its bytes; when no file has fileID the
                // method returns null, which callers have to check for.
                var file = await dbContext.DiskFiles.FirstOrDefaultAsync(f => f.ID == fileID);
                if (file != null)
                {
                    return file.FileContent;
                }
                return null!;
            }
        }
    }
}
