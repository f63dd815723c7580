using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace PelvaNorExchange.Migrations
{
    /// <inheritdoc />
    public partial class eventtoteroggered : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable so rows already in Events need no value when the column is added; existing
            // events keep TriggerID null.
            migrationBuilder.AddColumn<int>(
                name: "TriggerID",
                table: "Events",
                type: "int",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any TriggerID values stored since Up ran.
            migrationBuilder.DropColumn(
                name: "TriggerID",
                table: "Events");
        }
    }
}
