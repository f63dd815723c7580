/*
 * Adds two nullable text columns to one table and captures the EF Core model snapshot that holds
 * after them. Up and Down are the forward and rollback steps EF Core runs against the database.
 * BuildTargetModel declares, without touching any table, every entity type, property, hierarchy
 * and relationship the model then contains.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

#nullable disable

namespace PelvaNorExchange.Migrations
{
    /// <summary>
    /// The Migration id must be unique among this context's migrations, and its numeric prefix
    /// decides where it sorts in the order of application.
    /// </summary>
    [DbContext(typeof(EntityFramework.DatabaseContext))]
    [Migration("20211207183814_checkfiltzerfield")]
    public class checkfiltzerfield : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // nullable true lets existing rows hold NULL, so unlike a NOT NULL column no default
            // value is needed; both AddColumn calls run in sequence against the same table
            // argument.
            migrationBuilder.AddColumn<string>(
                name: bip.pfo(12460),
                table: bip.pfo(14643),
                type: bip.pfo(14636),
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: bip.pfo(14633),
                table: bip.pfo(14643),
                type: bip.pfo(14636),
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Removes two columns, one call each, and their stored values are lost with them.
            migrationBuilder.DropColumn(
                name: bip.pfo(14685),
                table: bip.pfo(14696));

            migrationBuilder.DropColumn(
                name: bip.pfo(14760),
                table: bip.pfo(14696));
        }

        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation(bip.pfo(14794), bip.pfo(14831));

            // ValueGeneratedOnAdd on the int key lets EF leave it out of inserts and read back the
            // value the database generates, so new entities need not set it.
            modelBuilder.Entity(bip.pfo(14869), b =>
                {
                    b.Property<int>(bip.pfo(133))
                        .ValueGeneratedOnAdd()
                        .HasColumnType(bip.pfo(128));

                    b.Property<int>(bip.pfo(136))
                        .HasColumnType(bip.pfo(128));

                    // IsRequired makes this string column NOT NULL; because the same property is
                    // the discriminator below, every row must carry a type value.
                    b.Property<string>(bip.pfo(2954))
                        .IsRequired()
                        .HasColumnType(bip.pfo(2987));

                    b.Property<string>(bip.pfo(3024))
                        .HasColumnType(bip.pfo(2987));

                    b.Property<DateTime?>(bip.pfo(3039))
                        .HasColumnType(bip.pfo(2987));

                    b.Property<int>(bip.pfo(3014))
                        .HasColumnType(bip.pfo(128));

                    b.Property<int?>(bip.pfo(3020))
                        .HasColumnType(bip.pfo(128));

                    b.HasKey(bip.pfo(133));

                    b.HasIndex(bip.pfo(3020));

                    b.ToTable(bip.pfo(3063));

                    b.HasDiscriminator<string>(bip.pfo(2954)).HasValue(bip.pfo(3069));
                });

            // A second hierarchy root with its own table, key and required discriminator string;
            // its bool properties are non-nullable because bool is a value type, so they need no
            // IsRequired call.
            modelBuilder.Entity(bip.pfo(14904), b =>
                {
                    b.Property<int>(bip.pfo(5133))
                        .ValueGeneratedOnAdd()
                        .HasColumnType(bip.pfo(5128));

                    b.Property<bool>(bip.pfo(5171))
                        .HasColumnType(bip.pfo(5128));

                    b.Property<string>(bip.pfo(5241))
                        .HasColumnType(bip.pfo(5225));

                    b.Property<string>(bip.pfo(5270))
                        .IsRequired()
                        .HasColumnType(bip.pfo(5225));

                    b.Property<string>(bip.pfo(5252))
                        .HasColumnType(bip.pfo(5225));

                    b.Property<bool>(bip.pfo(5290))
                        .HasColumnType(bip.pfo(5128));

                    b.Property<string>(bip.pfo(4877))
                        .HasColumnType(bip.pfo(5225));

                    b.Property<int>(bip.pfo(4874))
                        .HasColumnType(bip.pfo(5128));

                    b.Property<string>(bip.pfo(6825))
                        .HasColumnType(bip.pfo(5225));

                    b.HasKey(bip.pfo(5133));

                    b.ToTable(bip.pfo(25116));

                    b.HasDiscriminator<string>(bip.pfo(5270)).HasValue(bip.pfo(25146));
                });

            modelBuilder.Entity(bip.pfo(14912), b =>
                {
                    // Rows of this derived type live in the base type's table and are told apart
                    // only by the discriminator value set below.
                    b.HasBaseType(bip.pfo(25202));

                    b.Property<string>(bip.pfo(25228))
                        .HasColumnType(bip.pfo(25466));

                    b.HasDiscriminator().HasValue(bip.pfo(25538));
                });

            modelBuilder.Entity(bip.pfo(1892), b =>
                {
                    b.HasBaseType(bip.pfo(25576));

                    b.Property<string>(bip.pfo(27713))
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType(bip.pfo(27805));

                    b.HasDiscriminator().HasValue(bip.pfo(27802));
                });

            modelBuilder.Entity(bip.pfo(1983), b =>
                {
                    b.HasBaseType(bip.pfo(27786));

                    b.Property<string>(bip.pfo(29718))
                        .HasColumnType(bip.pfo(29805));

                    // HasColumnName decouples the stored column name from the property name passed
                    // to Property, so the two can differ.
                    b.Property<string>(bip.pfo(29802))
                        .HasColumnType(bip.pfo(29805))
                        .HasColumnName(bip.pfo(29846));

                    b.HasDiscriminator().HasValue(bip.pfo(29206));
                });

            modelBuilder.Entity(bip.pfo(2047), b =>
                {
                    b.HasBaseType(bip.pfo(29197));

                    b.Property<string>(bip.pfo(31962))
                        .HasColumnType(bip.pfo(31951));

                    b.Property<string>(bip.pfo(31988))
                        .HasColumnType(bip.pfo(31951));

                    b.Property<string>(bip.pfo(32087))
                        .HasColumnType(bip.pfo(31951));

                    b.Property<string>(bip.pfo(32088))
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType(bip.pfo(31951));

                    b.HasDiscriminator().HasValue(bip.pfo(32076));
                });

            // HasForeignKey names the property holding the related key; the type given to HasOne
            // and the collection named in WithMany form one relationship, so EF keeps a single
            // foreign key for both navigations.
            modelBuilder.Entity(bip.pfo(14869), b =>
                {
                    b.HasOne(bip.pfo(32121), bip.pfo(32142))
                        .WithMany(bip.pfo(32183))
                        .HasForeignKey(bip.pfo(32189));

                    b.Navigation(bip.pfo(32142));
                });

            modelBuilder.Entity(bip.pfo(14904), b =>
                {
                    // Only the collection navigation is configured here; the relationship itself
                    // was set up from the other side above.
                    b.Navigation(bip.pfo(32160));
                });
#pragma warning restore 612, 618
        }
    }
}
