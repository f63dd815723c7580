/*
 * Adds four columns to the Results table when the migration is applied (three required booleans
 * and one optional text column) and removes the same four when it is rolled back, so Up and Down
 * must stay mirror images.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace PelvaNorExchange.Migrations
{
    public partial class bulksendingmerge : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so the default of false is what every existing Results
            // row receives; SQLite will not add a NOT NULL column without a non-null default.
            migrationBuilder.AddColumn<bool>(
                name: "ELIEResend",
                table: "Results",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "ELIEResendEvent",
                table: "Results",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "ELIEResendCourse",
                table: "Results",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            // Nullable with no default, so existing rows hold NULL here until written.
            migrationBuilder.AddColumn<string>(
                name: "IBMResult",
                table: "Results",
                type: "TEXT",
                nullable: true);
        }

        /// <summary>
        /// Dropping these columns discards any values stored in them, so a rollback cannot be
        /// undone by reapplying Up.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "ELIEResend",
                table: "Results");

            migrationBuilder.DropColumn(
                name: "ELIEResendEvent",
                table: "Results");

            migrationBuilder.DropColumn(
                name: "ELIEResendCourse",
                table: "Results");

            migrationBuilder.DropColumn(
                name: "IBMResult",
                table: "Results");
        }
    }
}
