/*
 * Adds a required boolean column for the insert-business-rule flag to the Entries table and
 * removes it again on rollback. Entity Framework Core runs Up when the database moves forward past
 * this migration and Down when it moves back, in the order set by the identifier in the Migration
 * attribute. BuildTargetModel records the whole entity model as it stands after Up: a shared
 * Entries table for remote entries, a LocalEntries table, two timing-system tables and the
 * one-to-many links between them. The tooling compares this snapshot with the next model change to
 * work out what a later migration must alter.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace PelvaNorExchange.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(EntityFramework.DatabaseContext))]
    [Migration("20221011151115_Triggersender5")]
    public class Triggersender5 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is NOT NULL, so rows already in Entries need a value; the default gives
            // each of them false. The INTEGER column type stores the bool as 0 or 1.
            migrationBuilder.AddColumn<bool>(
                name: "InsertBusinessRuleImportCountryCodeTimingSystems",
                table: "Entries",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Drops only the column that Up added, so the flag values stored in it are lost and
            // the rest of Entries keeps its data.
            migrationBuilder.DropColumn(
                name: "InsertBusinessRuleImportCountryCodeTimingSystems",
                table: "Entries");
        }
        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // This snapshot must describe the schema exactly as Up leaves it. If Up changes and
            // this model does not, later migrations are worked out against the wrong schema.
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.5");
            // EntryBase is the root of a table-per-hierarchy mapping. Every remote entry type
            // below shares the Entries table, and the Type column tells EF which class to build
            // for each row.
            modelBuilder.Entity("PelvaNorExchange.Entities.EntryBase", b =>
                {
                    // The database assigns the key on insert, so a new entry has no usable id
                    // until it is saved.
                    b.Property<int>("EntryBaseId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");
                    b.Property<int>("Card")
                        .HasColumnType("INTEGER");
                    // This is the property that Up adds. It appears here so the snapshot and the
                    // database agree.
                    b.Property<bool>("InsertBusinessRuleImportCountryCodeTimingSystems")
                        .HasColumnType("INTEGER");
                    b.Property<string>("Type")
                        .IsRequired()
                        .HasColumnType("TEXT");
                    b.Property<string>("ChipCard")
                        .HasColumnType("TEXT");
                    // These are nullable, so null means no warning span or logging time is set.
                    // The TimeSpan and DateTime values are held in TEXT columns.
                    b.Property<TimeSpan?>("ImportWarningTimeSpan")
                        .HasColumnType("TEXT");
                    b.Property<DateTime?>("LoggingTime")
                        .HasColumnType("TEXT");
                    b.Property<int>("StartNumber")
                        .HasColumnType("INTEGER");
                    // This is a nullable foreign key to TimingSystems, so an entry can exist
                    // without a remote timing system. The index below it serves lookups of one
                    // system's entries.
                    b.Property<int?>("RemoteTimingSystemId")
                        .HasColumnType("INTEGER");
                    b.HasKey("EntryBaseId");
                    b.HasIndex("RemoteTimingSystemId");
                    b.ToTable("Entries");
                    b.HasDiscriminator<string>("Type").HasValue("EntryBase");
                });
            // TimingSystems is also mapped as one table per hierarchy, with its own Type
            // discriminator column.
            modelBuilder.Entity("PelvaNorExchange.Entities.TimingSystem", b =>
                {
                    b.Property<int>("TimingSystemId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");
                    b.Property<string>("City")
                        .HasColumnType("TEXT");
                    b.Property<string>("Type")
                        .IsRequired()
                        .HasColumnType("TEXT");
                    b.Property<string>("Code")
                        .HasColumnType("TEXT");
                    b.Property<TimeSpan?>("ImportWarningTimeSpan")
                        .HasColumnType("TEXT");
                    b.Property<bool>("LogMessages")
                        .HasColumnType("INTEGER");
                    b.Property<string>("Name")
                        .HasColumnType("TEXT");
                    b.Property<int>("ConnectionSetHomeConnectionIndex")
                        .HasColumnType("INTEGER");
                    b.HasKey("TimingSystemId");
                    b.ToTable("TimingSystems");
                    b.HasDiscriminator<string>("Type").HasValue("TimingSystem");
                });
            // LocalEntryBase mirrors EntryBase in its own LocalEntries table, with its own key and
            // foreign key. It has no insert-business-rule flag, so Up leaves LocalEntries
            // untouched.
            modelBuilder.Entity("PelvaNorExchange.Entities.LocalEntryBase", b =>
                {
                    b.Property<int>("LocalEntryBaseId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");
                    b.Property<int>("Card")
                        .HasColumnType("INTEGER");
                    b.Property<string>("Type")
                        .IsRequired()
                        .HasColumnType("TEXT");
                    b.Property<string>("ChipCard")
                        .HasColumnType("TEXT");
                    b.Property<TimeSpan?>("ImportWarningTimeSpan")
                        .HasColumnType("TEXT");
                    b.Property<DateTime?>("LoggingTime")
                        .HasColumnType("TEXT");
                    b.Property<int>("StartNumber")
                        .HasColumnType("INTEGER");
                    b.Property<int?>("LocalTimingSystemId")
                        .HasColumnType("INTEGER");
                    b.HasKey("LocalEntryBaseId");
                    b.HasIndex("LocalTimingSystemId");
                    b.ToTable("LocalEntries");
                    b.HasDiscriminator<string>("Type").HasValue("LocalEntryBase");
                });
            // Unlike TimingSystem, this type adds ConnectionSetPersisted and ClusterStatus and has
            // no ImportWarningTimeSpan.
            modelBuilder.Entity("PelvaNorExchange.Entities.LocalTimingSystem", b =>
                {
                    b.Property<int>("LocalTimingSystemId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");
                    b.Property<bool>("ConnectionSetPersisted")
                        .HasColumnType("INTEGER");
                    b.Property<string>("City")
                        .HasColumnType("TEXT");
                    b.Property<string>("Type")
                        .IsRequired()
                        .HasColumnType("TEXT");
                    b.Property<string>("Code")
                        .HasColumnType("TEXT");
                    b.Property<bool>("LogMessages")
                        .HasColumnType("INTEGER");
                    b.Property<string>("Name")
                        .HasColumnType("TEXT");
                    b.Property<int>("ConnectionSetHomeConnectionIndex")
                        .HasColumnType("INTEGER");
                    b.Property<string>("ClusterStatus")
                        .HasColumnType("TEXT");
                    b.HasKey("LocalTimingSystemId");
                    b.ToTable("LocalTimingSystems");
                    b.HasDiscriminator<string>("Type").HasValue("LocalTimingSystem");
                });
            // Each import's Entry type adds only columns to the shared Entries table. A row of one
            // import type leaves the other types' extra columns null.
            modelBuilder.Entity("PelvaNorExchange.Imports.Collentro.Entry", b =>
                {
                    b.HasBaseType("PelvaNorExchange.Entities.EntryBase");
                    // Email is declared here and again on the siGareJSON entry type below.
                    b.Property<string>("Email")
                        .HasColumnType("TEXT");
                    b.Property<string>("ImportChipCard")
                        .HasColumnType("TEXT");
                    b.HasDiscriminator().HasValue("Entry");
                });
            // This type brings the most extra columns into Entries. It keeps the raw entry, event,
            // member and round ids as text.
            modelBuilder.Entity("PelvaNorExchange.Imports.CPluss.Entry", b =>
                {
                    b.HasBaseType("PelvaNorExchange.Entities.EntryBase");
                    b.Property<string>("ExtraData")
                        .HasColumnType("TEXT");
                    b.Property<string>("IUV")
                        .HasColumnType("TEXT");
                    b.Property<string>("PaymentMethod")
                        .HasColumnType("TEXT");
                    b.Property<string>("RawEntryId")
                        .HasColumnType("TEXT");
                    b.Property<string>("RawEventId")
                        .HasColumnType("TEXT");
                    b.Property<string>("RawMemberId")
                        .HasColumnType("TEXT");
                    b.Property<string>("RawRoundId")
                        .HasColumnType("TEXT");
                    b.HasDiscriminator().HasValue("Entry");
                });
            // This type adds a single Encoding column.
            modelBuilder.Entity("PelvaNorExchange.Imports.siGareCSV.Entry", b =>
                {
                    b.HasBaseType("PelvaNorExchange.Entities.EntryBase");
                    b.Property<string>("Encoding")
                        .HasColumnType("TEXT");
                    b.HasDiscriminator().HasValue("Entry");
                });
            modelBuilder.Entity("PelvaNorExchange.Imports.daSiSport.Entry", b =>
                {
                    b.HasBaseType("PelvaNorExchange.Entities.EntryBase");
                    // BirthDate, ClubCodeFITRI, ClubNameFITRI and Sex are declared both here and
                    // on the siGareJSON entry type, so both map to the same columns in Entries. EF
                    // marks properties that share a column this way.
                    b.Property<string>("BirthDate")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType("TEXT");
                    b.Property<string>("ClubCodeFITRI")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType("TEXT");
                    b.Property<string>("ClubNameFITRI")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType("TEXT");
                    b.Property<string>("Sex")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType("TEXT");
                    b.HasDiscriminator().HasValue("Entry");
                });
            modelBuilder.Entity("PelvaNorExchange.Imports.easyScreeningExport.Entry", b =>
                {
                    b.HasBaseType("PelvaNorExchange.Entities.EntryBase");
                    // These two columns appear only on this import type.
                    b.Property<string>("CodiceUnivocoAR")
                        .HasColumnType("TEXT");
                    // The property name and the column name differ. Queries written in raw SQL
                    // must use tipo_pettorale, while LINQ uses TipoPettorale.
                    b.Property<string>("TipoPettorale")
                        .HasColumnType("TEXT")
                        .HasColumnName("tipo_pettorale");
                    b.HasDiscriminator().HasValue("Entry");
                });
            modelBuilder.Entity("PelvaNorExchange.Imports.siGareJSON.Entry", b =>
                {
                    b.HasBaseType("PelvaNorExchange.Entities.EntryBase");
                    // These match the shared columns declared on the daSiSport entry type, which
                    // is why they carry the same value-generation marking.
                    b.Property<string>("BirthDate")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType("TEXT");
                    b.Property<string>("ClubCodeFITRI")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType("TEXT");
                    // This type also adds RegistrationTime and TransactionID, both stored as text.
                    b.Property<string>("Email")
                        .HasColumnType("TEXT");
                    b.Property<string>("RegistrationTime")
                        .HasColumnType("TEXT");
                    b.Property<string>("TransactionID")
                        .HasColumnType("TEXT");
                    b.Property<string>("ClubNameFITRI")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType("TEXT");
                    b.Property<string>("Sex")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType("TEXT");
                    b.HasDiscriminator().HasValue("Entry");
                });
            // The relationships are declared in a second pass after every entity type exists.
            // Calling Entity again for the same name adds to that type's earlier configuration.
            modelBuilder.Entity("PelvaNorExchange.Entities.EntryBase", b =>
                {
                    // This joins the EntryBase.RemoteTimingSystem reference and the
                    // TimingSystem.Entries collection into one optional one-to-many relationship
                    // through RemoteTimingSystemId.
                    b.HasOne("PelvaNorExchange.Entities.TimingSystem", "RemoteTimingSystem")
                        .WithMany("Entries")
                        .HasForeignKey("RemoteTimingSystemId");
                    // Declares RemoteTimingSystem as the navigation property for this end of the
                    // relationship.
                    b.Navigation("RemoteTimingSystem");
                });
            modelBuilder.Entity("PelvaNorExchange.Entities.LocalEntryBase", b =>
                {
                    // This is the same optional one-to-many shape for local data, going through
                    // LocalTimingSystemId. Local and remote entries never point at each other's
                    // timing systems.
                    b.HasOne("PelvaNorExchange.Entities.LocalTimingSystem", "LocalTimingSystem")
                        .WithMany("Entries")
                        .HasForeignKey("LocalTimingSystemId");
                    b.Navigation("LocalTimingSystem");
                });
            // Registers the Entries collection as the inverse navigation of the relationship set
            // up from EntryBase.
            modelBuilder.Entity("PelvaNorExchange.Entities.TimingSystem", b =>
                {
                    b.Navigation("Entries");
                });
            modelBuilder.Entity("PelvaNorExchange.Entities.LocalTimingSystem", b =>
                {
                    // Registers the collection end of the LocalEntryBase relationship, so loading
                    // a LocalTimingSystem can include its local entries.
                    b.Navigation("Entries");
                });
#pragma warning restore 612, 618
        }
    }
}
