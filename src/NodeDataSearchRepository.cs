/*
 * Searches detail texts and folders for a substring and returns the paths of the matching rows.
 * Each call opens its own context from the given connection string. The finally block disposes
 * that context even if a query throws.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DataAccessLayer
{
    public class NodeDataSearchRepository
    {
        public async Task<List<string>> SearchDataNodeTextAsync(string FindWhat, string EFConnectionString)
        {
            var context = new InfocenterDbContext(EFConnectionString);
            try
            {
                var Paths = new List<string>();

                // Rows with a null text are skipped before the substring test.
                var pathes = await context.DetailTexts.Where(node => ((node.Text != null) && (node.Text.IndexOf(FindWhat) != -1))).Select(node => node.Path).ToListAsync();
                Paths.AddRange(pathes);

                // Folder paths are appended after the detail-text paths, so a path found in both
                // tables appears twice.
                pathes = await context.Folders.Where(node => ((node.Text != null) && (node.Text.IndexOf(FindWhat) != -1))).Select(node => node.Path).ToListAsync();
                Paths.AddRange(pathes);
                return Paths;
            }
            finally
            {
                context?.Dispose();
            }
        }
    }
}
