/*
 * Stores one XML tree as UTF-8 bytes in the first row of the tree table. GetTreeFromDBAsync reads
 * it, and creates an empty root row when the table is empty. SaveTreeAsync overwrites that row, or
 * inserts one if none exists.
 */
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.EntityFrameworkCore;

namespace DataAccessLayer.MainTree
{
    public class MainTreeRepository
    {
        private string EFConnectionString = "";
        public MainTreeRepository(string EFConnectionString)
        {
            this.EFConnectionString = EFConnectionString;
        }

        public async Task<string> GetTreeFromDBAsync()
        {
            string XMLString = "";
            using var dbContext = new InfocenterDbContext(EFConnectionString);
            {
                // Reads the first row returned, with no ordering; neither method here adds a
                // second row to a table that already has one.
                var data = await dbContext.Trees.FirstOrDefaultAsync();
                if (data != null)
                {
                    XMLString = Encoding.UTF8.GetString(data.maintree);
                }
                else
                {
                    XElement appRoot = new XElement("root");
                    // Yields "<root />", which is both stored and returned.
                    XMLString = appRoot.ToString();
                    data = new Tree();
                    data.maintree = Encoding.UTF8.GetBytes(XMLString);
                    dbContext.Trees.Add(data);
                    dbContext.SaveChanges();
                }
                return XMLString;
            }
        }

        public async Task SaveTreeAsync(string TreeXml)
        {
            if (string.IsNullOrEmpty(TreeXml))
            {
                // A null or empty string is saved as an empty root element instead.
                XElement appRoot = new XElement("root");
                TreeXml = appRoot.ToString();
            }
            using var dbContext = new InfocenterDbContext(EFConnectionString);
            {
                Tree? record = await dbContext.Trees.FirstOrDefaultAsync();
                if (record != null)
                {
                    // Overwrites the whole stored tree; nothing is merged.
                    record.maintree = Encoding.UTF8.GetBytes(TreeXml);
                    dbContext.SaveChanges();
                }
                else
                {
                    record = new Tree();
                    record.maintree = Encoding.UTF8.GetBytes(TreeXml);
                    dbContext.Trees.Add(record);
                    dbContext.SaveChanges();
                }
            }
        }
    }
}
