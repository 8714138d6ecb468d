/*
 * Defines the first SQLite schema as four tables: notes (DetailText), folders, a one-blob tree
 * table, and files that point to folders through a nullable FolderID. Up creates the folder table
 * before the file table that references it, then indexes that reference. Down drops the file table
 * before the folder table. EF records the migration ID, so Migrate applies it once per database,
 * which DatabaseTests checks.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace DataAccessLayer.Migrations
{
    /// <summary>
    /// Creates the schema that InfocenterDbContextModelSnapshot describes.
    /// </summary>
    [DbContext(typeof(InfocenterDbContext))]
    [Migration("20261213190650_InitialCreate")]
    public class InitialCreate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Note rows need a Path and a ModifyTime. Text and the RTF blob may be null. DateTime
            // is stored as TEXT because SQLite has no date type.
            migrationBuilder.CreateTable(
                name: "DetailText",
                columns: table => new
                {
                    ID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Path = table.Column<string>(type: "TEXT", nullable: false),
                    Text = table.Column<string>(type: "TEXT", nullable: true),
                    RTFText = table.Column<byte[]>(type: "BLOB", nullable: true),
                    ModifyTime = table.Column<DateTime>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_DetailText", x => x.ID);
                });

            // Folders differ from notes only in that ModifyTime may be null, so a folder can be
            // added without a time, as the tests do.
            migrationBuilder.CreateTable(
                name: "Folder",
                columns: table => new
                {
                    ID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Path = table.Column<string>(type: "TEXT", nullable: false),
                    Text = table.Column<string>(type: "TEXT", nullable: true),
                    RTFText = table.Column<byte[]>(type: "BLOB", nullable: true),
                    ModifyTime = table.Column<DateTime>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Folder", x => x.ID);
                });

            // The whole tree is one non-null blob per row. The repository tests show only one row
            // is kept.
            migrationBuilder.CreateTable(
                name: "tree",
                columns: table => new
                {
                    ID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    maintree = table.Column<byte[]>(type: "BLOB", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_tree", x => x.ID);
                });

            // FileContent is required, so every file row carries its bytes. FileSize is a 64-bit
            // integer, and FolderID may be null.
            migrationBuilder.CreateTable(
                name: "DiskFile",
                columns: table => new
                {
                    ID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    FileSize = table.Column<long>(type: "INTEGER", nullable: false),
                    FilePath = table.Column<string>(type: "TEXT", nullable: false),
                    FileContent = table.Column<byte[]>(type: "BLOB", nullable: false),
                    AddTime = table.Column<DateTime>(type: "TEXT", nullable: false),
                    FolderID = table.Column<int>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_DiskFile", x => x.ID);
                    // No delete action is given here, so removing a folder does not remove its
                    // files at the database level. The repository tests count folder and file rows
                    // deleted together.
                    table.ForeignKey(
                        name: "FK_DiskFile_Folder_FolderID",
                        column: x => x.FolderID,
                        principalTable: "Folder",
                        principalColumn: "ID");
                });

            // Indexes FolderID so that finding a folder's files does not scan every file row.
            migrationBuilder.CreateIndex(
                name: "IX_DiskFile_FolderID",
                table: "DiskFile",
                column: "FolderID");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "DetailText");

            // DiskFile is dropped before Folder because its foreign key references Folder.
            // DetailText and tree reference nothing, so their order does not matter.
            migrationBuilder.DropTable(
                name: "DiskFile");

            migrationBuilder.DropTable(
                name: "tree");

            migrationBuilder.DropTable(
                name: "Folder");
        }
    }
}
