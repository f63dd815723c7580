/*
 * An Entity Framework Core migration. Up adds a non-nullable boolean column to one table and then
 * runs a raw SQL statement. Down drops a named column from a named table. BuildTargetModel records
 * the full model as it stands after this migration: several entities with database-generated
 * integer keys, table-per-hierarchy inheritance keyed on string discriminators, derived types
 * layered on those bases, and one-to-many links between entities. All names, column types and the
 * SQL text come from StringTable.pfo lookups by number.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using PelvaNorExchange.EntityFramework;

namespace PelvaNorExchange.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(DatabaseContext))]
    [Migration("20240417150217_eventtoteroggered4")]
    public class eventtoteroggered4 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so a default value is needed for a populated table:
            // every existing row receives false when the column is added.
            migrationBuilder.AddColumn<bool>(
                name: StringTable.pfo(38267),
                table: StringTable.pfo(38303),
                type: StringTable.pfo(38280),
                nullable: false,
                defaultValue: false);

            // Runs after AddColumn, so the new column already exists with false in every existing
            // row when this statement executes. The statement text is passed to the database
            // as-is.
            migrationBuilder.Sql(StringTable.pfo(38320));
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Takes its column and table names from their own string table entries, so what it
            // removes depends only on those two lookups.
            migrationBuilder.DropColumn(
                name: StringTable.pfo(38450),
                table: StringTable.pfo(37699));
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Model-wide annotations are stored with the snapshot so later migrations compare
            // against the same settings. Two are set to false and one to true.
            modelBuilder
                .HasAnnotation(StringTable.pfo(37756), StringTable.pfo(37742))
                .HasAnnotation(StringTable.pfo(37780), false)
                .HasAnnotation(StringTable.pfo(37763), false)
                .HasAnnotation(StringTable.pfo(37837), true);

            // Each Entity block here rebuilds one entity type from its string name rather than its
            // CLR type, so the snapshot does not depend on the current entity classes.
            modelBuilder.Entity(StringTable.pfo(39970), b =>
            {
                // ValueGeneratedOnAdd leaves the key to the database on insert, so new rows need
                // no value set by the caller.
                b.Property<int>(StringTable.pfo(58183))
                    .ValueGeneratedOnAdd()
                    .HasColumnType(StringTable.pfo(58272));

                b.Property<int>(StringTable.pfo(58280))
                    .HasColumnType(StringTable.pfo(58272));

                // The bool uses the same column type string as the integer properties of this
                // entity.
                b.Property<bool>(StringTable.pfo(60236))
                    .HasColumnType(StringTable.pfo(58272));

                // Required and capped at 21 characters. The same property is used as the hierarchy
                // discriminator below, so every type's discriminator value must fit in 21
                // characters.
                b.Property<string>(StringTable.pfo(60284))
                    .IsRequired()
                    .HasMaxLength(21)
                    .HasColumnType(StringTable.pfo(60258));

                b.Property<string>(StringTable.pfo(62553))
                    .HasColumnType(StringTable.pfo(60258));

                b.Property<string>(StringTable.pfo(62576))
                    .HasColumnType(StringTable.pfo(60258));

                // The nullable TimeSpan and DateTime use the same column type string as this
                // entity's string properties.
                b.Property<TimeSpan?>(StringTable.pfo(62591))
                    .HasColumnType(StringTable.pfo(60258));

                b.Property<DateTime?>(StringTable.pfo(62572))
                    .HasColumnType(StringTable.pfo(60258));

                b.Property<int>(StringTable.pfo(62614))
                    .HasColumnType(StringTable.pfo(58272));

                // Nullable int, so a row can leave it empty. The index on it below speeds lookups
                // on that value.
                b.Property<int?>(StringTable.pfo(62620))
                    .HasColumnType(StringTable.pfo(58272));

                b.HasKey(StringTable.pfo(58183));

                b.HasIndex(StringTable.pfo(62620));

                b.ToTable(StringTable.pfo(62659));

                // Sets this base type's own discriminator value. Rows written for derived types
                // store their own values in the same column.
                b.HasDiscriminator<string>(StringTable.pfo(60284)).HasValue(StringTable.pfo(62716));

                // Table-per-hierarchy: the base type and every type derived from it share one
                // table, and the discriminator column tells the rows apart.
                b.UseTphMappingStrategy();
            });

            // Second hierarchy root. It has no index or foreign key of its own, and its only later
            // configuration is a navigation.
            modelBuilder.Entity(StringTable.pfo(40333), b =>
            {
                b.Property<int>(StringTable.pfo(62790))
                    .ValueGeneratedOnAdd()
                    .HasColumnType(StringTable.pfo(62848));

                b.Property<bool>(StringTable.pfo(62856))
                    .HasColumnType(StringTable.pfo(62848));

                b.Property<string>(StringTable.pfo(62894))
                    .HasColumnType(StringTable.pfo(62929));

                // The discriminator property for this hierarchy, limited to 21 characters like the
                // first.
                b.Property<string>(StringTable.pfo(62942))
                    .IsRequired()
                    .HasMaxLength(21)
                    .HasColumnType(StringTable.pfo(62929));

                b.Property<string>(StringTable.pfo(62924))
                    .HasColumnType(StringTable.pfo(62929));

                b.Property<string>(StringTable.pfo(62974))
                    .HasColumnType(StringTable.pfo(62929));

                b.Property<TimeSpan?>(StringTable.pfo(62959))
                    .HasColumnType(StringTable.pfo(62929));

                b.Property<bool>(StringTable.pfo(62992))
                    .HasColumnType(StringTable.pfo(62848));

                b.Property<bool>(StringTable.pfo(62976))
                    .HasColumnType(StringTable.pfo(62848));

                b.Property<bool>(StringTable.pfo(63026))
                    .HasColumnType(StringTable.pfo(62848));

                b.Property<string>(StringTable.pfo(63021))
                    .HasColumnType(StringTable.pfo(62929));

                b.Property<int>(StringTable.pfo(63111))
                    .HasColumnType(StringTable.pfo(62848));

                b.Property<string>(StringTable.pfo(63117))
                    .HasColumnType(StringTable.pfo(62929));

                b.Property<string>(StringTable.pfo(63264))
                    .HasColumnType(StringTable.pfo(62929));

                b.Property<string>(StringTable.pfo(63314))
                    .HasColumnType(StringTable.pfo(62929));

                b.HasKey(StringTable.pfo(62790));

                b.ToTable(StringTable.pfo(63309));

                b.HasDiscriminator<string>(StringTable.pfo(62942)).HasValue(StringTable.pfo(63342));

                b.UseTphMappingStrategy();
            });

            modelBuilder.Entity(StringTable.pfo(40438), b =>
            {
                b.Property<int>(StringTable.pfo(63448))
                    .ValueGeneratedOnAdd()
                    .HasColumnType(StringTable.pfo(61470));

                // This hierarchy's discriminator allows 34 characters.
                b.Property<string>(StringTable.pfo(61446))
                    .IsRequired()
                    .HasMaxLength(34)
                    .HasColumnType(StringTable.pfo(61596));

                b.Property<string>(StringTable.pfo(61593))
                    .HasColumnType(StringTable.pfo(61596));

                b.Property<int>(StringTable.pfo(61579))
                    .HasColumnType(StringTable.pfo(61470));

                b.Property<int?>(StringTable.pfo(62099))
                    .HasColumnType(StringTable.pfo(61470));

                b.HasKey(StringTable.pfo(63448));

                b.HasIndex(StringTable.pfo(62099));

                b.ToTable(StringTable.pfo(62172));

                // The base discriminator value uses the same string table entry as the table name.
                b.HasDiscriminator<string>(StringTable.pfo(61446)).HasValue(StringTable.pfo(62172));

                b.UseTphMappingStrategy();
            });

            // Same shape as the previous entity: generated key, 34-character discriminator, an
            // indexed nullable int, and table-per-hierarchy mapping.
            modelBuilder.Entity(StringTable.pfo(40455), b =>
            {
                b.Property<int>(StringTable.pfo(65448))
                    .ValueGeneratedOnAdd()
                    .HasColumnType(StringTable.pfo(65496));

                b.Property<string>(StringTable.pfo(65472))
                    .IsRequired()
                    .HasMaxLength(34)
                    .HasColumnType(StringTable.pfo(65526));

                b.Property<string>(StringTable.pfo(65523))
                    .HasColumnType(StringTable.pfo(65526));

                b.Property<int>(StringTable.pfo(65528))
                    .HasColumnType(StringTable.pfo(65496));

                b.Property<int?>(StringTable.pfo(65510))
                    .HasColumnType(StringTable.pfo(65496));

                b.HasKey(StringTable.pfo(65448));

                b.HasIndex(StringTable.pfo(65510));

                b.ToTable(StringTable.pfo(63492));

                // As with the previous entity, the table name and the discriminator value share
                // one string table entry.
                b.HasDiscriminator<string>(StringTable.pfo(65472)).HasValue(StringTable.pfo(63492));

                b.UseTphMappingStrategy();
            });

            // A plain entity with no discriminator or inheritance mapping. Its table holds only
            // this type.
            modelBuilder.Entity(StringTable.pfo(40701), b =>
            {
                b.Property<int>(StringTable.pfo(63582))
                    .ValueGeneratedOnAdd()
                    .HasColumnType(StringTable.pfo(50372));

                b.Property<string>(StringTable.pfo(50416))
                    .HasColumnType(StringTable.pfo(49787));

                b.Property<int>(StringTable.pfo(49837))
                    .HasColumnType(StringTable.pfo(50372));

                b.Property<bool>(StringTable.pfo(49835))
                    .HasColumnType(StringTable.pfo(50372));

                b.HasKey(StringTable.pfo(63582));

                b.ToTable(StringTable.pfo(49912));
            });

            modelBuilder.Entity(StringTable.pfo(59091), b =>
            {
                // HasBaseType attaches this type to an existing hierarchy, so it uses the base's
                // key and discriminator property rather than declaring its own.
                b.HasBaseType(StringTable.pfo(51316));

                b.Property<string>(StringTable.pfo(51364))
                    .HasColumnType(StringTable.pfo(53280));

                b.Property<string>(StringTable.pfo(53293))
                    .HasColumnType(StringTable.pfo(53280));

                // Passing a null schema names the table without a schema, so the database default
                // schema applies.
                b.ToTable(StringTable.pfo(53289), (string)null);

                // HasDiscriminator with no arguments reuses the discriminator property configured
                // on the base. HasValue sets the value stored for rows of this type.
                b.HasDiscriminator().HasValue(StringTable.pfo(53338));
            });

            modelBuilder.Entity(StringTable.pfo(59198), b =>
            {
                b.HasBaseType(StringTable.pfo(53366));

                b.Property<string>(StringTable.pfo(53421))
                    .HasColumnType(StringTable.pfo(53482));

                b.Property<string>(StringTable.pfo(53517))
                    .HasColumnType(StringTable.pfo(53482));

                // Another derived type whose added properties are all strings sharing one column
                // type.
                b.Property<string>(StringTable.pfo(56872))
                    .HasColumnType(StringTable.pfo(53482));

                b.Property<string>(StringTable.pfo(56935))
                    .HasColumnType(StringTable.pfo(53482));

                b.Property<string>(StringTable.pfo(55836))
                    .HasColumnType(StringTable.pfo(53482));

                b.Property<string>(StringTable.pfo(55920))
                    .HasColumnType(StringTable.pfo(53482));

                b.Property<string>(StringTable.pfo(55928))
                    .HasColumnType(StringTable.pfo(53482));

                b.Property<string>(StringTable.pfo(75506))
                    .HasColumnType(StringTable.pfo(53482));

                b.ToTable(StringTable.pfo(74372), (string)null);

                b.HasDiscriminator().HasValue(StringTable.pfo(74430));
            });

            // No ToTable call here, so this type keeps the table mapping inherited from its base.
            modelBuilder.Entity(StringTable.pfo(59214), b =>
            {
                b.HasBaseType(StringTable.pfo(74415));

                b.Property<string>(StringTable.pfo(74470))
                    .HasColumnType(StringTable.pfo(74540));

                // The properties declared here exist only on this derived type, so only rows of
                // this type carry meaningful values in them.
                b.Property<int>(StringTable.pfo(74598))
                    .HasColumnType(StringTable.pfo(74643));

                b.Property<int>(StringTable.pfo(74651))
                    .HasColumnType(StringTable.pfo(74643));

                b.Property<string>(StringTable.pfo(74633))
                    .HasColumnType(StringTable.pfo(74540));

                b.HasDiscriminator().HasValue(StringTable.pfo(74685));
            });

            // A derived type that adds a single string property and its discriminator value.
            modelBuilder.Entity(StringTable.pfo(59279), b =>
            {
                b.HasBaseType(StringTable.pfo(74706));

                b.Property<string>(StringTable.pfo(74723))
                    .HasColumnType(StringTable.pfo(74730));

                b.HasDiscriminator().HasValue(StringTable.pfo(76823));
            });

            modelBuilder.Entity(StringTable.pfo(59339), b =>
            {
                b.HasBaseType(StringTable.pfo(76802));

                // Nullable int, so rows of this type may leave it empty.
                b.Property<int?>(StringTable.pfo(76892))
                    .HasColumnType(StringTable.pfo(76870));

                b.HasDiscriminator().HasValue(StringTable.pfo(76878));
            });

            // Adds no properties. It only registers a distinct discriminator value, so its rows
            // can be told apart from the base's rows.
            modelBuilder.Entity(StringTable.pfo(57385), b =>
            {
                b.HasBaseType(StringTable.pfo(76897));

                b.HasDiscriminator().HasValue(StringTable.pfo(76984));
            });

            // Relationships are configured after all entity types exist, because each one refers
            // to other entities by name.
            modelBuilder.Entity(StringTable.pfo(39970), b =>
            {
                // HasOne with WithMany: each row points to at most one principal through the given
                // foreign key, and the principal exposes a collection of these rows.
                b.HasOne(StringTable.pfo(77008), StringTable.pfo(77124))
                    .WithMany(StringTable.pfo(77133))
                    .HasForeignKey(StringTable.pfo(77131));

                // Configures the reference navigation already declared by HasOne above.
                b.Navigation(StringTable.pfo(77124));
            });

            modelBuilder.Entity(StringTable.pfo(40438), b =>
            {
                // Same one-to-many pattern for another hierarchy root, using its own navigation
                // names and foreign key.
                b.HasOne(StringTable.pfo(77182), StringTable.pfo(77232))
                    .WithMany(StringTable.pfo(77250))
                    .HasForeignKey(StringTable.pfo(78931));

                b.Navigation(StringTable.pfo(77232));
            });

            modelBuilder.Entity(StringTable.pfo(40455), b =>
            {
                // Same pattern again for the next hierarchy root.
                b.HasOne(StringTable.pfo(78206), StringTable.pfo(78256))
                    .WithMany(StringTable.pfo(80371))
                    .HasForeignKey(StringTable.pfo(80852));

                b.Navigation(StringTable.pfo(78256));
            });

            modelBuilder.Entity(StringTable.pfo(40333), b =>
            {
                // Only configures a navigation on this entity. The matching foreign key is set up
                // on the entity at the other end of the relationship.
                b.Navigation(StringTable.pfo(66573));
            });

            modelBuilder.Entity(StringTable.pfo(40701), b =>
            {
                // The plain entity exposes two navigations, both defined by relationships
                // configured on other entities.
                b.Navigation(StringTable.pfo(66621));

                b.Navigation(StringTable.pfo(66597));
            });
        }
    }
}
