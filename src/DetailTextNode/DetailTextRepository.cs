/*
 * Reads and writes DetailText rows, the notes attached to tree paths. Every method opens its own
 * InfocenterDbContext from the stored connection string and disposes it before returning. As a
 * result, returned entities are no longer tracked, and a change made to one is saved only by
 * passing it back to UpdateAsync. Path links a note to its node: renames rewrite the prefix of a
 * node's path and its descendants' paths, and subtree deletes match on that same prefix.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;

namespace DataAccessLayer.DetailTextNode
{
    public class DetailTextRepository
    {
        /// <summary>
        /// Kept from construction and used to build a new context in every call.
        /// </summary>
        private string EFConnectionString = "";
        public DetailTextRepository(string EFConnectionString)
        {
            this.EFConnectionString = EFConnectionString;
        }

        //新建
        public async Task<int> CreateAsync(DetailText dbObj)
        {
            // Returns -1 for null. Otherwise it returns the count from SaveChangesAsync, 1 for the
            // inserted row, and EF Core writes the generated ID back into dbObj.
            if (dbObj == null)
            {
                return -1;
            }
            using (var dbContext = new InfocenterDbContext(EFConnectionString))
            {
                dbContext.DetailTexts.Add(dbObj);
                return await dbContext.SaveChangesAsync();
            }
        }

        //删除所有
        public async Task DeleteAll()
        {
            using (var dbContext = new InfocenterDbContext(EFConnectionString))
            {
                // Runs straight SQL, so rows are removed without being loaded and the table is
                // left empty.
                await dbContext.Database.ExecuteSqlRawAsync("DELETE FROM DetailText");
            }
        }

        //删除指定ID的数据
        public async Task<int> DeleteAsync(int id)
        {
            using var dbContext = new InfocenterDbContext(EFConnectionString);
            {
                // The {0} placeholder is sent as a parameter; the result is the number of rows
                // deleted, 0 when no row has that ID.
                return await dbContext.Database.ExecuteSqlRawAsync("delete from DetailText where ID={0}", id);
            }
        }

        //更新
        public async Task<int> UpdateAsync(DetailText dbObj)
        {
            if (dbObj == null)
            {
                return 0;
            }
            using (var dbContext = new InfocenterDbContext(EFConnectionString))
            {
                // Loads the tracked row with the same ID; only the four copied fields change, and
                // the ID itself is never updated.
                var dbObjToUpdate = dbContext.DetailTexts.FirstOrDefault(o => o.ID == dbObj.ID);
                if(dbObjToUpdate != null)
                {
                    dbObjToUpdate.ModifyTime = dbObj.ModifyTime;
                    dbObjToUpdate.Path = dbObj.Path;
                    dbObjToUpdate.RTFText = dbObj.RTFText;
                    dbObjToUpdate.Text = dbObj.Text;
                    // Only changed values are written, so an object equal to the stored row also
                    // returns 0, as does a missing ID.
                    return await dbContext.SaveChangesAsync();
                }
                return 0;
            }
        }

        //根据节点Path，查找相关文本信息
        public async Task<DetailText?> GetDataInfoObjectByPathAsync(string nodePath)
        {
            if (string.IsNullOrEmpty(nodePath))
            {
                return null;
            }
            using var dbContext = new InfocenterDbContext(EFConnectionString);
            {
                // Returns the first row whose path equals nodePath exactly, or null, so a parent's
                // or child's path never matches.
                return await dbContext.DetailTexts.FirstOrDefaultAsync(o => o.Path == nodePath);
            }
        }

        //获取所有的
        public async Task<List<DetailText>> GetAllAsync()
        {
            using var dbContext = new InfocenterDbContext(EFConnectionString);
            {
                return await dbContext.DetailTexts.ToListAsync();
            }
        }

        //Path处理
        public async Task UpdateNodePathsAsync(string oldPath, string newPath)
        {
            if (string.IsNullOrEmpty(oldPath))
                return;
            using var dbContext = new InfocenterDbContext(EFConnectionString);
            {
                // Same node-and-children match and prefix swap as the folder rename; the two
                // renames run in separate contexts, so one can succeed without the other.
                var needChangePathItems = dbContext.DetailTexts.Where(item => item.Path == oldPath || item.Path.Substring(0, oldPath.Length + 1) == oldPath + "/");
                foreach (var item in await needChangePathItems.ToListAsync())
                {
                    // Example: oldPath "a/b", newPath "a/c" turns "a/b" into "a/c" and "a/b/x"
                    // into "a/c/x", since only the first oldPath.Length characters are replaced.
                    item.Path = newPath + item.Path.Substring(oldPath.Length);
                }
                await dbContext.SaveChangesAsync();
            }
        }

        //删除某个结点包括其子结点的数据
        public async Task<int> DeleteNodeAndItsChildAsync(string nodePath)
        {
            if (string.IsNullOrEmpty(nodePath))
                return 0;
            using var dbContext = new InfocenterDbContext(EFConnectionString);
            {
                // The node's own path, and the paths that start with it and "/", compared as
                // plain text; an empty path deletes nothing.
                return await dbContext.Database.ExecuteSqlRawAsync("Delete from DetailText where Path = {0} or substr(Path, 1, length({1})) = {1}", nodePath, nodePath + "/");
            }
        }
    }
}
