/*
 * An Entity Framework Core migration: Up adds a required integer column to three tables, and Down
 * drops a column from three tables, with every column and table name looked up from
 * StringTable.pfo by number.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace PelvaNorExchange.Migrations
{
    /// <inheritdoc />
    public partial class triggers2 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Since the column is non-nullable, existing rows must get a value, so defaultValue 0
            // fills each row already in the table.
            migrationBuilder.AddColumn<int>(
                name: StringTable.pfo(22753),
                table: StringTable.pfo(22812),
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: StringTable.pfo(22753),
                table: StringTable.pfo(22832),
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: StringTable.pfo(22753),
                table: StringTable.pfo(22841),
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down runs when this migration is rolled back, and each DropColumn removes that
            // column and its stored values.
            migrationBuilder.DropColumn(
                name: StringTable.pfo(22906),
                table: StringTable.pfo(22947));

            migrationBuilder.DropColumn(
                name: StringTable.pfo(22906),
                table: StringTable.pfo(23128));

            migrationBuilder.DropColumn(
                name: StringTable.pfo(22906),
                table: StringTable.pfo(23174));
        }
    }
}
