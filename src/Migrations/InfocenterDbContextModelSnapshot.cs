/*
 * Describes the database model as EF Core last recorded it: four tables with their column types
 * and keys, and one relation from Folder to DiskFile. EF Core compares the entity classes against
 * this description when a migration is added, so it has to match them.
 */
#nullable disable

using Microsoft.EntityFrameworkCore;

namespace DataAccessLayer.Migrations
{
    /// <summary>
    /// Links the snapshot to InfocenterDbContext, whose model it records.
    /// </summary>
    [global::Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(global::DataAccessLayer.InfocenterDbContext))]
    internal class InfocenterDbContextModelSnapshot : global::Microsoft.EntityFrameworkCore.Infrastructure.ModelSnapshot
    {
        protected override void BuildModel(global::Microsoft.EntityFrameworkCore.ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation("ProductVersion", "10.0.10");

            modelBuilder.Entity("DataAccessLayer.DetailTextNode.DetailText", b =>
                {
                    // IDs are generated by the database on insert in all four tables.
                    b.Property<int>("ID")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    // DateTime values are stored as TEXT; this ModifyTime is required, while
                    // Folder's ModifyTime is nullable.
                    b.Property<global::System.DateTime>("ModifyTime")
                        .HasColumnType("TEXT");

                    // Path is required but has no index or unique constraint, so duplicate paths
                    // are accepted.
                    b.Property<string>("Path")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("RTFText")
                        .HasColumnType("BLOB");

                    b.Property<string>("Text")
                        .HasColumnType("TEXT");

                    b.HasKey("ID");

                    b.ToTable("DetailText", (string)null);
                });

            modelBuilder.Entity("DataAccessLayer.FolderNode.DiskFile", b =>
                {
                    b.Property<int>("ID")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<global::System.DateTime>("AddTime")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("FileContent")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<string>("FilePath")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<long>("FileSize")
                        .HasColumnType("INTEGER");

                    // FolderID has no property on DiskFile; it is a nullable shadow foreign key,
                    // so a file row can exist without a folder.
                    b.Property<int?>("FolderID")
                        .HasColumnType("INTEGER");

                    b.HasKey("ID");

                    // The index serves lookups of a folder's files by FolderID.
                    b.HasIndex("FolderID");

                    b.ToTable("DiskFile", (string)null);
                });

            modelBuilder.Entity("DataAccessLayer.FolderNode.Folder", b =>
                {
                    b.Property<int>("ID")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<global::System.DateTime?>("ModifyTime")
                        .HasColumnType("TEXT");

                    b.Property<string>("Path")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("RTFText")
                        .HasColumnType("BLOB");

                    b.Property<string>("Text")
                        .HasColumnType("TEXT");

                    b.HasKey("ID");

                    b.ToTable("Folder", (string)null);
                });

            modelBuilder.Entity("DataAccessLayer.MainTree.Tree", b =>
                {
                    b.Property<int>("ID")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    // Required because maintree is a non-nullable byte array in Tree.
                    b.Property<byte[]>("maintree")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.ToTable("tree", (string)null);
                });

            modelBuilder.Entity("DataAccessLayer.FolderNode.DiskFile", b =>
                {
                    // A Folder has many DiskFiles through FolderID, with no navigation back from a
                    // file and no delete behaviour configured here.
                    b.HasOne("DataAccessLayer.FolderNode.Folder", null)
                        .WithMany("DiskFiles")
                        .HasForeignKey("FolderID");
                });

            modelBuilder.Entity("DataAccessLayer.FolderNode.Folder", b =>
                {
                    // Registers DiskFiles as the Folder navigation that Include("DiskFiles")
                    // loads.
                    b.Navigation("DiskFiles");
                });
#pragma warning restore 612, 618
        }
    }
}
