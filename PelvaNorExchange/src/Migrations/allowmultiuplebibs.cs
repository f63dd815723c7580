/*
 * Adds one non-nullable boolean column to an existing table and records the EF Core model as it
 * stands afterwards. EF Core runs Up when the database moves forward past this migration and Down
 * when it is rolled back. BuildTargetModel only describes the model and never touches a table;
 * design-time tooling diffs the next migration against it.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

#nullable disable

namespace PelvaNorExchange.Migrations
{
    /// <summary>
    /// Ties the migration to DatabaseContext, so only that context's migrations list includes it;
    /// EF applies migrations in the order of their ids, and the leading digits of this id set its
    /// place.
    /// </summary>
    [DbContext(typeof(EntityFramework.DatabaseContext))]
    [Migration("20211207104613_allowmultiuplebibs")]
    public class allowmultiuplebibs : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The false default fills the new column in rows already present, because most
            // databases refuse to add a NOT NULL column to a populated table without a default.
            migrationBuilder.AddColumn<bool>(
                name: bip.pfo(12355),
                table: bip.pfo(12443),
                type: bip.pfo(12468),
                nullable: false,
                defaultValue: false);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping a column discards every value stored in it.
            migrationBuilder.DropColumn(
                name: bip.pfo(12503),
                table: bip.pfo(12586));
        }

        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation(bip.pfo(12694), bip.pfo(12722));

            // Root type of a hierarchy: the database generates the int key on insert, and the
            // required string named in HasDiscriminator below decides which type each row is
            // loaded as.
            modelBuilder.Entity(bip.pfo(192), b =>
                {
                    b.Property<int>(bip.pfo(2346))
                        .ValueGeneratedOnAdd()
                        .HasColumnType(bip.pfo(5490));

                    b.Property<int>(bip.pfo(5498))
                        .HasColumnType(bip.pfo(5490));

                    b.Property<string>(bip.pfo(5478))
                        .IsRequired()
                        .HasColumnType(bip.pfo(5524));

                    b.Property<string>(bip.pfo(5521))
                        .HasColumnType(bip.pfo(5524));

                    b.Property<DateTime?>(bip.pfo(5528))
                        .HasColumnType(bip.pfo(5524));

                    b.Property<int>(bip.pfo(5511))
                        .HasColumnType(bip.pfo(5490));

                    b.Property<int?>(bip.pfo(5652))
                        .HasColumnType(bip.pfo(5490));

                    b.HasKey(bip.pfo(2346));

                    b.HasIndex(bip.pfo(5652));

                    b.ToTable(bip.pfo(5658));

                    // Each row stores this type's discriminator value in that required string
                    // column, and EF filters on it when querying, so types that declare a base in
                    // this hierarchy can share one table.
                    b.HasDiscriminator<string>(bip.pfo(5478)).HasValue(bip.pfo(5683));
                });

            modelBuilder.Entity(bip.pfo(2100), b =>
                {
                    b.Property<int>(bip.pfo(5672))
                        .ValueGeneratedOnAdd()
                        .HasColumnType(bip.pfo(5721));

                    b.Property<bool>(bip.pfo(5697))
                        .HasColumnType(bip.pfo(5721));

                    b.Property<string>(bip.pfo(5739))
                        .IsRequired()
                        .HasColumnType(bip.pfo(5810));

                    b.Property<bool>(bip.pfo(7590))
                        .HasColumnType(bip.pfo(5721));

                    b.Property<string>(bip.pfo(7599))
                        .HasColumnType(bip.pfo(5810));

                    b.Property<int>(bip.pfo(7676))
                        .HasColumnType(bip.pfo(5721));

                    b.Property<string>(bip.pfo(7767))
                        .HasColumnType(bip.pfo(5810));

                    b.HasKey(bip.pfo(5672));

                    b.ToTable(bip.pfo(7746));

                    b.HasDiscriminator<string>(bip.pfo(5739)).HasValue(bip.pfo(7803));
                });

            modelBuilder.Entity(bip.pfo(2112), b =>
                {
                    // HasBaseType gives this type no key or table of its own: its properties
                    // become columns of the base's table, and HasValue sets the discriminator
                    // written for its rows.
                    b.HasBaseType(bip.pfo(8112));

                    b.Property<string>(bip.pfo(8128))
                        .HasColumnType(bip.pfo(8140));

                    b.HasDiscriminator().HasValue(bip.pfo(6334));
                });

            modelBuilder.Entity(bip.pfo(2198), b =>
                {
                    b.HasBaseType(bip.pfo(6476));

                    // ValueGeneratedOnUpdateSometimes tells EF the database may supply this value
                    // on some updates, so EF may read it back after saving instead of treating its
                    // own copy as final.
                    b.Property<string>(bip.pfo(26437))
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType(bip.pfo(26503));

                    b.HasDiscriminator().HasValue(bip.pfo(26591));
                });

            modelBuilder.Entity(bip.pfo(2233), b =>
                {
                    b.HasBaseType(bip.pfo(26623));

                    b.Property<string>(bip.pfo(24578))
                        .HasColumnType(bip.pfo(24591));

                    b.Property<string>(bip.pfo(24628))
                        .HasColumnType(bip.pfo(24591))
                        .HasColumnName(bip.pfo(24627));

                    b.HasDiscriminator().HasValue(bip.pfo(29997));
                });

            modelBuilder.Entity(bip.pfo(2248), b =>
                {
                    b.HasBaseType(bip.pfo(30018));

                    b.Property<string>(bip.pfo(30131))
                        .HasColumnType(bip.pfo(30112));

                    b.Property<string>(bip.pfo(30125))
                        .HasColumnType(bip.pfo(30112));

                    b.Property<string>(bip.pfo(30175))
                        .HasColumnType(bip.pfo(30112));

                    b.Property<string>(bip.pfo(30144))
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType(bip.pfo(30112));

                    b.HasDiscriminator().HasValue(bip.pfo(30196));
                });

            // Second pass on an entity configured above, run once every entity type is registered;
            // HasOne with WithMany lets each row point to at most one related row through the
            // foreign key, while the other side holds a collection.
            modelBuilder.Entity(bip.pfo(192), b =>
                {
                    b.HasOne(bip.pfo(30181), bip.pfo(30218))
                        .WithMany(bip.pfo(30259))
                        .HasForeignKey(bip.pfo(30265));

                    b.Navigation(bip.pfo(30218));
                });

            modelBuilder.Entity(bip.pfo(2100), b =>
                {
                    // Registers the collection navigation on the principal side, so the snapshot
                    // records both ends of the relationship.
                    b.Navigation(bip.pfo(30252));
                });
#pragma warning restore 612, 618
        }
    }
}
