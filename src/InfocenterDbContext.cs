/*
 * Entity Framework context for a SQLite database that holds detail texts, disk files, folders and
 * trees. The constructor only stores the connection string. Entity Framework applies it later
 * through OnConfiguring, so both constructors share the same setup.
 */
using DataAccessLayer.DetailTextNode;
using DataAccessLayer.FolderNode;
using DataAccessLayer.MainTree;
using Microsoft.EntityFrameworkCore;

namespace DataAccessLayer
{
    public class InfocenterDbContext : DbContext
    {
        private readonly string _connectString;

        public InfocenterDbContext(string connectString)
        {
            _connectString = connectString;
        }

        public InfocenterDbContext()
        {
            // With no argument, the context falls back to a fixed database file on the local D
            // drive.
            _connectString = DALConfig.getEFConnectionString(@"D:\Database\infocenter.db");
        }
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);
        }
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Migrations are looked up in this context's own assembly.
            optionsBuilder.UseSqlite(_connectString, b => b.MigrationsAssembly(typeof(InfocenterDbContext).Assembly.FullName));
        }

        public DbSet<DetailText> DetailTexts { get; set; }
        public DbSet<DiskFile> DiskFiles { get; set; }
        public DbSet<Folder> Folders { get; set; }
        public DbSet<Tree> Trees { get; set; }
    }
}
