/*
 * Builds an Entity Framework connection string by inserting a database file path into a
 * data-source template.
 */
using Microsoft.EntityFrameworkCore;

namespace DataAccessLayer
{
    public class DALConfig
    {
        private static string connectStringTemplate = @"data source={0}";

        public static string getEFConnectionString(string dbFileName)
        {
            return string.Format(connectStringTemplate, dbFileName);
        }
    }
}
