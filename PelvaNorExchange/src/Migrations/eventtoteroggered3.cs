/*
 * Defines an Entity Framework Core migration that adds two nullable integer columns to one table
 * when applied and drops two columns by name when reverted. EF Core calls Up or Down as it moves
 * the database forward or back past this migration. BuildTargetModel describes the whole model as
 * it stands after this step: entities, column types, keys, indexes, table-per-hierarchy
 * discriminators and relationships. EF Core compares this snapshot with the current model when it
 * creates the next migration. Every column, table, type and annotation name comes from
 * StringTable.pfo, so the lookups must keep returning the same strings.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using PelvaNorExchange.EntityFramework;

namespace PelvaNorExchange.Migrations;

/// <summary>
/// Binds the migration to DatabaseContext. The migration ID in the second attribute is what EF Core
/// sorts by to decide where this step runs among the others.
/// </summary>
[DbContext(typeof(DatabaseContext))]
[Migration("20240417113757_eventtoteroggered3")]
public class eventtoteroggered3 : Migration
{
    /// <summary>
    /// Runs when the migration is applied. The two AddColumn calls target the same table key and
    /// column type key.
    /// </summary>
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // The column is nullable, so rows that already exist need no default value and simply get
        // null.
        migrationBuilder.AddColumn<int>(
            name: StringTable.pfo(35039),
            table: StringTable.pfo(35128),
            type: StringTable.pfo(38075),
            nullable: true);

        // This is a second nullable int column on the same table. It differs from the previous
        // call only in its name key.
        migrationBuilder.AddColumn<int>(
            name: StringTable.pfo(40049),
            table: StringTable.pfo(35128),
            type: StringTable.pfo(38075),
            nullable: true);
    }

    /// <summary>
    /// Runs when the migration is reverted. It removes two columns from a single table, using
    /// string keys separate from those Up uses.
    /// </summary>
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // DropColumn deletes the column together with any data stored in it, so reverting cannot
        // keep those values.
        migrationBuilder.DropColumn(
            name: StringTable.pfo(40101),
            table: StringTable.pfo(40315));

        migrationBuilder.DropColumn(
            name: StringTable.pfo(40296),
            table: StringTable.pfo(40315));
    }

    /// <summary>
    /// Rebuilds the target model in code, without a database. Entity definitions come first and the
    /// relationship blocks come last, so both ends of each relationship already exist when it is
    /// wired up.
    /// </summary>
    protected override void BuildTargetModel(ModelBuilder modelBuilder)
    {
        // Model-wide annotations: one string setting and three boolean flags that the provider and
        // tooling read from the model.
        modelBuilder
            .HasAnnotation(StringTable.pfo(40350), StringTable.pfo(40401))
            .HasAnnotation(StringTable.pfo(40415), false)
            .HasAnnotation(StringTable.pfo(58505), false)
            .HasAnnotation(StringTable.pfo(58535), true);

        // This first hierarchy root gets a second configuration block further down for its
        // relationship. EF Core merges both blocks into one entity.
        modelBuilder.Entity(StringTable.pfo(58599), b =>
        {
            // The int key is generated by the database on insert, so new rows need no value for
            // it.
            b.Property<int>(StringTable.pfo(58100))
                .ValueGeneratedOnAdd()
                .HasColumnType(StringTable.pfo(58094));

            b.Property<int>(StringTable.pfo(58134))
                .HasColumnType(StringTable.pfo(58094));

            // The bool property uses the same column type key as the int properties, so both are
            // stored with one column type.
            b.Property<bool>(StringTable.pfo(58130))
                .HasColumnType(StringTable.pfo(58094));

            // This is the discriminator column, declared below. It is required and holds at most
            // 21 characters, so every type's discriminator value in this hierarchy must fit that
            // limit.
            b.Property<string>(StringTable.pfo(58114))
                .IsRequired()
                .HasMaxLength(21)
                .HasColumnType(StringTable.pfo(58160));

            b.Property<string>(StringTable.pfo(60413))
                .HasColumnType(StringTable.pfo(58160));

            b.Property<string>(StringTable.pfo(62484))
                .HasColumnType(StringTable.pfo(58160));

            // The nullable TimeSpan and DateTime properties share the column type key used for the
            // string properties.
            b.Property<TimeSpan?>(StringTable.pfo(62483))
                .HasColumnType(StringTable.pfo(58160));

            b.Property<DateTime?>(StringTable.pfo(62464))
                .HasColumnType(StringTable.pfo(58160));

            b.Property<int>(StringTable.pfo(62479))
                .HasColumnType(StringTable.pfo(58094));

            // A nullable int column with an index on it. A null here is allowed and still indexed.
            b.Property<int?>(StringTable.pfo(62517))
                .HasColumnType(StringTable.pfo(58094));

            b.HasKey(StringTable.pfo(58100));

            b.HasIndex(StringTable.pfo(62517));

            b.ToTable(StringTable.pfo(62520));

            // Rows of the root type itself store this discriminator value. Derived types later
            // register their own values in the same column.
            b.HasDiscriminator<string>(StringTable.pfo(58114))
                .HasValue(StringTable.pfo(62505));

            // Table-per-hierarchy: the root and every derived type share one table, and the
            // discriminator column tells which type each row belongs to.
            b.UseTphMappingStrategy();
        });

        // A second hierarchy root with the same layout pattern. It declares no index, and its
        // relationship is declared only as a navigation at the end.
        modelBuilder.Entity(StringTable.pfo(58678), b =>
        {
            b.Property<int>(StringTable.pfo(62571))
                .ValueGeneratedOnAdd()
                .HasColumnType(StringTable.pfo(62599));

            b.Property<bool>(StringTable.pfo(62607))
                .HasColumnType(StringTable.pfo(62599));

            b.Property<string>(StringTable.pfo(62637))
                .HasColumnType(StringTable.pfo(62672));

            // This discriminator column also holds at most 21 characters.
            b.Property<string>(StringTable.pfo(62685))
                .IsRequired()
                .HasMaxLength(21)
                .HasColumnType(StringTable.pfo(62672));

            b.Property<string>(StringTable.pfo(62700))
                .HasColumnType(StringTable.pfo(62672));

            b.Property<string>(StringTable.pfo(62750))
                .HasColumnType(StringTable.pfo(62672));

            b.Property<TimeSpan?>(StringTable.pfo(63018))
                .HasColumnType(StringTable.pfo(62672));

            b.Property<bool>(StringTable.pfo(63059))
                .HasColumnType(StringTable.pfo(62599));

            b.Property<bool>(StringTable.pfo(63153))
                .HasColumnType(StringTable.pfo(62599));

            b.Property<bool>(StringTable.pfo(63139))
                .HasColumnType(StringTable.pfo(62599));

            b.Property<string>(StringTable.pfo(63198))
                .HasColumnType(StringTable.pfo(62672));

            b.Property<int>(StringTable.pfo(63195))
                .HasColumnType(StringTable.pfo(62599));

            b.Property<string>(StringTable.pfo(63169))
                .HasColumnType(StringTable.pfo(62672));

            b.Property<string>(StringTable.pfo(63221))
                .HasColumnType(StringTable.pfo(62672));

            b.Property<string>(StringTable.pfo(63207))
                .HasColumnType(StringTable.pfo(62672));

            b.HasKey(StringTable.pfo(62571));

            b.ToTable(StringTable.pfo(63255));

            b.HasDiscriminator<string>(StringTable.pfo(62685))
                .HasValue(StringTable.pfo(63244));

            b.UseTphMappingStrategy();
        });

        // A third hierarchy root. Its discriminator value equals its table name key, and its
        // discriminator column allows 34 characters.
        modelBuilder.Entity(StringTable.pfo(58822), b =>
        {
            b.Property<int>(StringTable.pfo(63298))
                .ValueGeneratedOnAdd()
                .HasColumnType(StringTable.pfo(64533));

            b.Property<string>(StringTable.pfo(64566))
                .IsRequired()
                .HasMaxLength(34)
                .HasColumnType(StringTable.pfo(63577));

            b.Property<string>(StringTable.pfo(63565))
                .HasColumnType(StringTable.pfo(63577));

            b.Property<int>(StringTable.pfo(63614))
                .HasColumnType(StringTable.pfo(64533));

            b.Property<int?>(StringTable.pfo(63632))
                .HasColumnType(StringTable.pfo(64533));

            // The generated int key is the primary key, while the nullable int below gets only a
            // non-unique index.
            b.HasKey(StringTable.pfo(63298));

            b.HasIndex(StringTable.pfo(63632));

            b.ToTable(StringTable.pfo(63618));

            b.HasDiscriminator<string>(StringTable.pfo(64566))
                .HasValue(StringTable.pfo(63618));

            b.UseTphMappingStrategy();
        });

        // A fourth root with the same shape as the previous one: generated key, discriminator
        // limited to 34 characters, and an indexed nullable int.
        modelBuilder.Entity(StringTable.pfo(58903), b =>
        {
            b.Property<int>(StringTable.pfo(63671))
                .ValueGeneratedOnAdd()
                .HasColumnType(StringTable.pfo(63899));

            b.Property<string>(StringTable.pfo(63875))
                .IsRequired()
                .HasMaxLength(34)
                .HasColumnType(StringTable.pfo(63992));

            b.Property<string>(StringTable.pfo(63973))
                .HasColumnType(StringTable.pfo(63992));

            b.Property<int>(StringTable.pfo(63970))
                .HasColumnType(StringTable.pfo(63899));

            b.Property<int?>(StringTable.pfo(63976))
                .HasColumnType(StringTable.pfo(63899));

            b.HasKey(StringTable.pfo(63671));

            b.HasIndex(StringTable.pfo(63976));

            b.ToTable(StringTable.pfo(64008));

            b.HasDiscriminator<string>(StringTable.pfo(63875))
                .HasValue(StringTable.pfo(64008));

            b.UseTphMappingStrategy();
        });

        // A plain entity with no discriminator and no TPH strategy, so it maps one type to its own
        // table.
        modelBuilder.Entity(StringTable.pfo(58913), b =>
        {
            b.Property<int>(StringTable.pfo(49175))
                .ValueGeneratedOnAdd()
                .HasColumnType(StringTable.pfo(52442));

            b.Property<string>(StringTable.pfo(51590))
                .HasColumnType(StringTable.pfo(51587));

            b.Property<int>(StringTable.pfo(51620))
                .HasColumnType(StringTable.pfo(52442));

            b.HasKey(StringTable.pfo(49175));

            b.ToTable(StringTable.pfo(54937));
        });

        // Derived type: it inherits the key and columns of its base and adds two string columns.
        modelBuilder.Entity(StringTable.pfo(59003), b =>
        {
            b.HasBaseType(StringTable.pfo(55013));

            b.Property<string>(StringTable.pfo(55089))
                .HasColumnType(StringTable.pfo(53990));

            b.Property<string>(StringTable.pfo(56507))
                .HasColumnType(StringTable.pfo(53990));

            // Passing a null schema maps the table to the provider's default schema.
            b.ToTable(StringTable.pfo(56487), (string)null);

            // Rows of this derived type are recognised by this value in the base type's
            // discriminator column.
            b.HasDiscriminator().HasValue(StringTable.pfo(56528));
        });

        // Another derived type. It adds eight string columns, all nullable because none is marked
        // required.
        modelBuilder.Entity(StringTable.pfo(59118), b =>
        {
            b.HasBaseType(StringTable.pfo(56524));

            b.Property<string>(StringTable.pfo(56576))
                .HasColumnType(StringTable.pfo(56796));

            b.Property<string>(StringTable.pfo(78858))
                .HasColumnType(StringTable.pfo(56796));

            b.Property<string>(StringTable.pfo(78894))
                .HasColumnType(StringTable.pfo(56796));

            b.Property<string>(StringTable.pfo(78693))
                .HasColumnType(StringTable.pfo(56796));

            b.Property<string>(StringTable.pfo(78756))
                .HasColumnType(StringTable.pfo(56796));

            b.Property<string>(StringTable.pfo(78809))
                .HasColumnType(StringTable.pfo(56796));

            b.Property<string>(StringTable.pfo(80917))
                .HasColumnType(StringTable.pfo(56796));

            b.Property<string>(StringTable.pfo(81191))
                .HasColumnType(StringTable.pfo(56796));

            b.ToTable(StringTable.pfo(81234), (string)null);

            b.HasDiscriminator().HasValue(StringTable.pfo(81231));
        });

        // This derived type sets no table, so its properties go into the table of its base
        // hierarchy.
        modelBuilder.Entity(StringTable.pfo(57746), b =>
        {
            b.HasBaseType(StringTable.pfo(81255));

            b.Property<string>(StringTable.pfo(81315))
                .HasColumnType(StringTable.pfo(81363));

            b.Property<int>(StringTable.pfo(66653))
                .HasColumnType(StringTable.pfo(66687));

            b.Property<int>(StringTable.pfo(68884))
                .HasColumnType(StringTable.pfo(66687));

            b.Property<string>(StringTable.pfo(71093))
                .HasColumnType(StringTable.pfo(81363));

            // This discriminator value distinguishes these rows from the rows of the other types
            // sharing the table.
            b.HasDiscriminator().HasValue(StringTable.pfo(71115));
        });

        // A further level of inheritance that adds one string column and its own discriminator
        // value.
        modelBuilder.Entity(StringTable.pfo(57793), b =>
        {
            b.HasBaseType(StringTable.pfo(71324));

            b.Property<string>(StringTable.pfo(90498))
                .HasColumnType(StringTable.pfo(90684));

            b.HasDiscriminator().HasValue(StringTable.pfo(90681));
        });

        modelBuilder.Entity(StringTable.pfo(57880), b =>
        {
            b.HasBaseType(StringTable.pfo(90693));

            // Nullable because every other type in the hierarchy shares this table and leaves the
            // column empty.
            b.Property<int?>(StringTable.pfo(91060))
                .HasColumnType(StringTable.pfo(91070));

            b.HasDiscriminator().HasValue(StringTable.pfo(91046));
        });

        // This derived type adds no columns; only its discriminator value separates its rows.
        modelBuilder.Entity(StringTable.pfo(57951), b =>
        {
            b.HasBaseType(StringTable.pfo(91097));

            b.HasDiscriminator().HasValue(StringTable.pfo(95378));
        });

        // Relationship configuration for the first root, merged with its earlier property block.
        modelBuilder.Entity(StringTable.pfo(58599), b =>
        {
            // Many-to-one: each row points to one principal through the named foreign key, and the
            // principal exposes the inverse collection. The relationship is optional or required
            // according to whether that key property is nullable.
            b.HasOne(StringTable.pfo(95370), StringTable.pfo(95432))
                .WithMany(StringTable.pfo(95473))
                .HasForeignKey(StringTable.pfo(95487));

            // Registers the reference navigation so that it stays part of the model snapshot.
            b.Navigation(StringTable.pfo(95432));
        });

        // Same many-to-one pattern for the third root, with its own foreign key and inverse
        // collection.
        modelBuilder.Entity(StringTable.pfo(58822), b =>
        {
            b.HasOne(StringTable.pfo(95612), StringTable.pfo(95990))
                .WithMany(StringTable.pfo(94932))
                .HasForeignKey(StringTable.pfo(83463));

            b.Navigation(StringTable.pfo(95990));
        });

        modelBuilder.Entity(StringTable.pfo(58903), b =>
        {
            b.HasOne(StringTable.pfo(83561), StringTable.pfo(82640))
                .WithMany(StringTable.pfo(82627))
                .HasForeignKey(StringTable.pfo(82684));

            b.Navigation(StringTable.pfo(82640));
        });

        // Declares only a navigation here, with no relationship configured in this block.
        modelBuilder.Entity(StringTable.pfo(58678), b =>
        {
            b.Navigation(StringTable.pfo(82718));
        });

        // Registers two navigations on the plain entity without any further configuration.
        modelBuilder.Entity(StringTable.pfo(58913), b =>
        {
            b.Navigation(StringTable.pfo(108297));

            b.Navigation(StringTable.pfo(108398));
        });
    }
}
