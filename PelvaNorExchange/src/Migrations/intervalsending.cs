/*
 * Adds two scheduling columns to the Entities table and records the model as it stands afterwards.
 * Up adds a nullable SendDelay time span and a non-null SendNow flag that defaults to false. Down
 * drops both columns, so reverting discards whatever they held. BuildTargetModel describes the
 * whole model: a Storage table for EntityStorage, and an Entities table shared by Entity and four
 * derived types through a discriminator. EntityStorage rows can optionally point at a collector
 * row.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using PelvaNorExchange.EntityFramework;

namespace PelvaNorExchange.Migrations
{
    /// <summary>
    /// Binds the migration to DatabaseContext. EF Core orders migrations by the ID string, so this
    /// one is applied after sendduration, whose ID sorts lower.
    /// </summary>
    [DbContext(typeof(DatabaseContext))]
    [Migration("20220727122501_intervalsending")]
    public class intervalsending : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so rows already in Entities get NULL and no default is
            // needed. The time span is kept in a TEXT column.
            migrationBuilder.AddColumn<TimeSpan>(
                name: "SendDelay",
                table: "Entities",
                type: "TEXT",
                nullable: true);

            // The column is non-nullable, so existing rows need a value: each one gets false,
            // stored as 0 in the INTEGER column.
            migrationBuilder.AddColumn<bool>(
                name: "SendNow",
                table: "Entities",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);
        }

        /// <summary>
        /// Drops the columns in the same order Up added them. Any values stored in SendDelay or
        /// SendNow are lost.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "SendDelay",
                table: "Entities");

            migrationBuilder.DropColumn(
                name: "SendNow",
                table: "Entities");
        }

        /// <summary>
        /// Describes the full model after this migration, not only the change made in Up.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation("ProductVersion", "7.0.0");

            // Root of the Storage table. Its properties follow in column order, and the
            // relationship to the collector is configured at the end of the method.
            modelBuilder.Entity("PelvaNorExchange.Data.EntityStorage", b =>
                {
                    // The key is generated by the database on insert, so new rows leave Id unset.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("ActiveSubscriptionId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("CustomerKey")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("DiscriminatorValue")
                        .HasColumnType("TEXT");

                    b.Property<TimeSpan?>("ExpiresAfter")
                        .HasColumnType("TEXT");

                    b.Property<DateTime?>("ExpiresAt")
                        .HasColumnType("TEXT");

                    b.Property<int?>("ParentEntityStorageId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("Revision")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("ServerSubscriptionEntityStorageId")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("ServerSubscriptionEntityStorageId");

                    b.ToTable("Storage");

                    // CustomerKey is both required and the discriminator, so rows of the base type
                    // carry the value EntityStorage in that column.
                    b.HasDiscriminator<string>("CustomerKey").HasValue("EntityStorage");
                });

            // Root of the table-per-hierarchy mapping. The types below that call HasBaseType add
            // their columns to Entities instead of getting tables of their own.
            modelBuilder.Entity("PelvaNorExchange.EntityFramework.Entity", b =>
                {
                    b.Property<int>("EntityStorageId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<bool>("ExpiresOnEvent")
                        .HasColumnType("INTEGER");

                    b.Property<string>("LogonPassword")
                        .HasColumnType("TEXT");

                    b.Property<string>("LogonUri")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("LogonUserName")
                        .HasColumnType("TEXT");

                    // Matches the column added in Up: a nullable TimeSpan mapped to TEXT.
                    b.Property<TimeSpan?>("SendDelay")
                        .HasColumnType("TEXT");

                    // Matches the non-null SendNow column. Rows that existed before Up read back
                    // as false.
                    b.Property<bool>("SendNow")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("SendOnEvent")
                        .HasColumnType("INTEGER");

                    b.Property<string>("SendUri")
                        .HasColumnType("TEXT");

                    b.Property<int>("TotalSendsSincePowerOn")
                        .HasColumnType("INTEGER");

                    b.Property<string>("UnprocessedContent")
                        .HasColumnType("TEXT");

                    b.HasKey("EntityStorageId");

                    b.ToTable("Entities");

                    // LogonUri holds the discriminator for the whole hierarchy. Each derived type
                    // below writes its own name into this same column.
                    b.HasDiscriminator<string>("LogonUri").HasValue("Entity");
                });

            modelBuilder.Entity("PelvaNorExchange.EntityFramework.PelvaNorExchangeCollector", b =>
                {
                    // RectifierPrefix becomes another nullable column in Entities that belongs to
                    // rows of this type.
                    b.HasBaseType("PelvaNorExchange.EntityFramework.Entity");

                    b.Property<string>("RectifierPrefix")
                        .HasColumnType("TEXT");

                    b.HasDiscriminator().HasValue("PelvaNorExchangeCollector");
                });

            modelBuilder.Entity("PelvaNorExchange.EntityFramework.PelvaNorExchangeServer", b =>
                {
                    b.HasBaseType("PelvaNorExchange.EntityFramework.Entity");

                    b.Property<string>("ImportPathLastSend")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType("TEXT");

                    b.HasDiscriminator().HasValue("PelvaNorExchangeServer");
                });

            modelBuilder.Entity("PelvaNorExchange.EntityFramework.PelvaNorExchangeServerFile", b =>
                {
                    // Sits two levels below Entity, so these rows use Entity's columns,
                    // ImportPathLastSend, and the two import columns below.
                    b.HasBaseType("PelvaNorExchange.EntityFramework.PelvaNorExchangeServer");

                    b.Property<string>("ImportPath")
                        .HasColumnType("TEXT");

                    // The property ImportPathRegex is stored in a column named ImportPathRegex1,
                    // so hand-written SQL has to use that column name.
                    b.Property<string>("ImportPathRegex")
                        .HasColumnType("TEXT")
                        .HasColumnName("ImportPathRegex1");

                    b.HasDiscriminator().HasValue("PelvaNorExchangeServerFile");
                });

            modelBuilder.Entity("PelvaNorExchange.EntityFramework.PelvaNorExchangeServerWeb", b =>
                {
                    b.HasBaseType("PelvaNorExchange.EntityFramework.PelvaNorExchangeServer");

                    b.Property<string>("UrlLastContentReceived")
                        .HasColumnType("TEXT");

                    b.Property<string>("UrlLastLogon")
                        .HasColumnType("TEXT");

                    b.Property<string>("UrlLastMessageError")
                        .HasColumnType("TEXT");

                    b.Property<string>("UrlLastMessageInfo")
                        .HasColumnType("TEXT");

                    b.Property<string>("UrlLastRegisterUsers")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType("TEXT");

                    b.HasDiscriminator().HasValue("PelvaNorExchangeServerWeb");
                });

            modelBuilder.Entity("PelvaNorExchange.Data.EntityStorage", b =>
                {
                    // The nullable ServerSubscriptionEntityStorageId makes this an optional
                    // many-to-one relationship. A storage row may point at one collector, and the
                    // collector sees those rows through NameMappings. The index declared earlier
                    // on this foreign key supports lookups by collector.
                    b.HasOne("PelvaNorExchange.EntityFramework.PelvaNorExchangeCollector", "Collector")
                        .WithMany("NameMappings")
                        .HasForeignKey("ServerSubscriptionEntityStorageId");

                    b.Navigation("Collector");
                });

            modelBuilder.Entity("PelvaNorExchange.EntityFramework.PelvaNorExchangeCollector", b =>
                {
                    // Declares the collection end of the relationship configured just above, so EF
                    // Core tracks both navigations.
                    b.Navigation("NameMappings");
                });
        }
    }
}
