/*
 * Adds one nullable text column to an existing table and stores the EF Core model that results. Up
 * applies the change and Down drops a column. BuildTargetModel restates every entity type, its
 * base types and the one relationship, so the next generated migration can be computed as a
 * difference from it.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

#nullable disable

namespace PelvaNorExchange.Migrations
{
    /// <summary>
    /// The DbContext attribute scopes discovery: EF lists this migration only for DatabaseContext
    /// and orders it by the numeric prefix of its id.
    /// </summary>
    [DbContext(typeof(EntityFramework.DatabaseContext))]
    [Migration("20220726132412_headers")]
    public class headers : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Rows already in the table get NULL in the new column and nothing here fills it, so
            // code reading it must accept a missing value.
            migrationBuilder.AddColumn<string>(
                name: bip.pfo(12808),
                table: bip.pfo(12848),
                type: bip.pfo(12833),
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards whatever was stored in it.
            migrationBuilder.DropColumn(
                name: bip.pfo(12846),
                table: bip.pfo(12886));
        }

        /// <summary>
        /// EF design-time tooling calls this, not the running app; editing it changes what the next
        /// migration is diffed against, not the database.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation(bip.pfo(12871), bip.pfo(12918));

            modelBuilder.Entity(bip.pfo(12924), b =>
                {
                    // The int key is generated on insert; a new row's key stays unset until the
                    // database returns it after SaveChanges.
                    b.Property<int>(bip.pfo(15462))
                        .ValueGeneratedOnAdd()
                        .HasColumnType(bip.pfo(183));

                    b.Property<int>(bip.pfo(2930))
                        .HasColumnType(bip.pfo(183));

                    b.Property<string>(bip.pfo(5284))
                        .IsRequired()
                        .HasColumnType(bip.pfo(5083));

                    b.Property<string>(bip.pfo(5056))
                        .HasColumnType(bip.pfo(5083));

                    b.Property<DateTime?>(bip.pfo(5071))
                        .HasColumnType(bip.pfo(5083));

                    b.Property<int>(bip.pfo(5110))
                        .HasColumnType(bip.pfo(183));

                    // int? keeps this column nullable, so a row may have no value here; HasIndex
                    // below builds an index on it.
                    b.Property<int?>(bip.pfo(5116))
                        .HasColumnType(bip.pfo(183));

                    b.HasKey(bip.pfo(15462));

                    b.HasIndex(bip.pfo(5116));

                    b.ToTable(bip.pfo(5095));

                    b.HasDiscriminator<string>(bip.pfo(5284)).HasValue(bip.pfo(7351));
                });

            modelBuilder.Entity(bip.pfo(12935), b =>
                {
                    b.Property<int>(bip.pfo(7437))
                        .ValueGeneratedOnAdd()
                        .HasColumnType(bip.pfo(7485));

                    b.Property<bool>(bip.pfo(7461))
                        .HasColumnType(bip.pfo(7485));

                    b.Property<string>(bip.pfo(7515))
                        .HasColumnType(bip.pfo(7502));

                    b.Property<string>(bip.pfo(7499))
                        .IsRequired()
                        .HasColumnType(bip.pfo(7502));

                    b.Property<string>(bip.pfo(7558))
                        .HasColumnType(bip.pfo(7502));

                    b.Property<bool>(bip.pfo(6557))
                        .HasColumnType(bip.pfo(7485));

                    b.Property<string>(bip.pfo(6561))
                        .HasColumnType(bip.pfo(7502));

                    b.Property<int>(bip.pfo(6647))
                        .HasColumnType(bip.pfo(7485));

                    b.Property<string>(bip.pfo(6666))
                        .HasColumnType(bip.pfo(7502));

                    b.HasKey(bip.pfo(7437));

                    b.ToTable(bip.pfo(6714));

                    // The discriminator is the required string property above, and HasValue fixes
                    // the value written for rows of this root type itself.
                    b.HasDiscriminator<string>(bip.pfo(7499)).HasValue(bip.pfo(6699));
                });

            modelBuilder.Entity(bip.pfo(12975), b =>
                {
                    b.HasBaseType(bip.pfo(6873));

                    b.Property<string>(bip.pfo(6985))
                        .HasColumnType(bip.pfo(7066));

                    b.HasDiscriminator().HasValue(bip.pfo(7047));
                });

            modelBuilder.Entity(bip.pfo(13053), b =>
                {
                    b.HasBaseType(bip.pfo(7090));

                    // ValueGeneratedOnUpdateSometimes marks this value as one the database may set
                    // on some updates, so EF may refresh it from the database after saving.
                    b.Property<string>(bip.pfo(25631))
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType(bip.pfo(25688));

                    b.HasDiscriminator().HasValue(bip.pfo(25669));
                });

            modelBuilder.Entity(bip.pfo(13172), b =>
                {
                    b.HasBaseType(bip.pfo(25717));

                    b.Property<string>(bip.pfo(25735))
                        .HasColumnType(bip.pfo(25811));

                    b.Property<string>(bip.pfo(25888))
                        .HasColumnType(bip.pfo(25811))
                        .HasColumnName(bip.pfo(25900));

                    b.HasDiscriminator().HasValue(bip.pfo(25931));
                });

            modelBuilder.Entity(bip.pfo(13193), b =>
                {
                    // This type adds five string columns to its base's table; only the last is
                    // marked as possibly generated on update, the rest are plain.
                    b.HasBaseType(bip.pfo(26062));

                    b.Property<string>(bip.pfo(27965))
                        .HasColumnType(bip.pfo(27946));

                    b.Property<string>(bip.pfo(27983))
                        .HasColumnType(bip.pfo(27946));

                    b.Property<string>(bip.pfo(28025))
                        .HasColumnType(bip.pfo(27946));

                    b.Property<string>(bip.pfo(28002))
                        .HasColumnType(bip.pfo(27946));

                    b.Property<string>(bip.pfo(28010))
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType(bip.pfo(27946));

                    b.HasDiscriminator().HasValue(bip.pfo(28062));
                });

            // Second configuration of an entity declared above: the relationship is added once
            // both ends exist, with the foreign key named in HasForeignKey and the collection side
            // named in WithMany.
            modelBuilder.Entity(bip.pfo(12924), b =>
                {
                    b.HasOne(bip.pfo(28428), bip.pfo(28496))
                        .WithMany(bip.pfo(28505))
                        .HasForeignKey(bip.pfo(26638));

                    b.Navigation(bip.pfo(28496));
                });

            modelBuilder.Entity(bip.pfo(12935), b =>
                {
                    // Records the collection navigation so the snapshot holds both ends of that
                    // relationship.
                    b.Navigation(bip.pfo(26704));
                });
#pragma warning restore 612, 618
        }
    }
}
