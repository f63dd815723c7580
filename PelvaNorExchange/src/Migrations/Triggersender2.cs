/*
 * Moves the DataSources and CustomSources tables, with their rows, to DataSources_Backup and
 * CustomSources_Backup, and Down moves them back. Each direction runs the same sequence: drop the
 * foreign key, drop both primary keys, rename both tables and the DataSourceId index, then
 * recreate the primary keys under names matching the new tables, then the foreign key between
 * them. The foreign key keeps one name in both directions; only its tables change.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace PelvaNorExchange.Migrations
{
    /// <inheritdoc />
    public partial class Triggersender2 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The foreign key references the DataSources primary key, so it must go first;
            // dropping that key while still referenced would fail.
            migrationBuilder.DropForeignKey(
                name: "FK_CustomSources_DataSources_PelvaNorExchange_Entit~",
                table: "CustomSources");

            migrationBuilder.DropPrimaryKey(
                name: "PK_DataSources",
                table: "DataSources");

            migrationBuilder.DropPrimaryKey(
                name: "PK_CustomSources",
                table: "CustomSources");

            // A rename, not a copy, so existing rows move with the table.
            migrationBuilder.RenameTable(
                name: "DataSources",
                newName: "DataSources_Backup");

            migrationBuilder.RenameTable(
                name: "CustomSources",
                newName: "CustomSources_Backup");

            // The index is renamed explicitly so its name follows the table, giving Down a known
            // name to rename back.
            migrationBuilder.RenameIndex(
                name: "IX_CustomSources_DataSourceId",
                table: "CustomSources_Backup",
                newName: "IX_CustomSources_Backup_DataSourceId");

            // Primary keys return before the foreign key, which needs the principal key on
            // DataSources_Backup to exist.
            migrationBuilder.AddPrimaryKey(
                name: "PK_DataSources_Backup",
                table: "DataSources_Backup",
                column: "Id");

            migrationBuilder.AddPrimaryKey(
                name: "PK_CustomSources_Backup",
                table: "CustomSources_Backup",
                column: "Id");

            migrationBuilder.AddForeignKey(
                name: "FK_CustomSources_DataSources_PelvaNorExchange_Entit~",
                table: "CustomSources_Backup",
                column: "DataSourceId",
                principalTable: "DataSources_Backup",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reverses Up step for step, using the _Backup key and index names that Up created.
            migrationBuilder.DropForeignKey(
                name: "FK_CustomSources_DataSources_PelvaNorExchange_Entit~",
                table: "CustomSources_Backup");

            migrationBuilder.DropPrimaryKey(
                name: "PK_DataSources_Backup",
                table: "DataSources_Backup");

            migrationBuilder.DropPrimaryKey(
                name: "PK_CustomSources_Backup",
                table: "CustomSources_Backup");

            migrationBuilder.RenameTable(
                name: "DataSources_Backup",
                newName: "DataSources");

            migrationBuilder.RenameTable(
                name: "CustomSources_Backup",
                newName: "CustomSources");

            migrationBuilder.RenameIndex(
                name: "IX_CustomSources_Backup_DataSourceId",
                table: "CustomSources",
                newName: "IX_CustomSources_DataSourceId");

            migrationBuilder.AddPrimaryKey(
                name: "PK_DataSources",
                table: "DataSources",
                column: "Id");

            migrationBuilder.AddPrimaryKey(
                name: "PK_CustomSources",
                table: "CustomSources",
                column: "Id");

            // Added last, once both primary keys exist, linking CustomSources.DataSourceId back to
            // DataSources.Id.
            migrationBuilder.AddForeignKey(
                name: "FK_CustomSources_DataSources_PelvaNorExchange_Entit~",
                table: "CustomSources",
                column: "DataSourceId",
                principalTable: "DataSources",
                principalColumn: "Id");
        }
    }
}
