/*
 * Adds a nullable SendDuration time span column to the Entities table, and Down removes it again.
 * BuildTargetModel records the model EF Core compares against: the Storage table for
 * EntityStorage, and the Entities table shared by Entity and its derived types through the
 * LogonUri discriminator. EntityStorage rows can optionally link to a PelvaNorExchangeCollector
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
    /// The ID sorts below intervalsending's, so EF Core applies this migration first and reverts it
    /// last.
    /// </summary>
    [DbContext(typeof(DatabaseContext))]
    [Migration("20220726135258_sendduration")]
    public class sendduration : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so existing rows get NULL and no default value is required.
            // The time span is kept as TEXT.
            migrationBuilder.AddColumn<TimeSpan>(
                name: "SendDuration",
                table: "Entities",
                type: "TEXT",
                nullable: true);
        }

        /// <summary>
        /// Reverts Up. Durations stored in SendDuration are discarded.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "SendDuration",
                table: "Entities");
        }

        /// <summary>
        /// Describes the whole model after this migration. It is used as the target state rather
        /// than executed as SQL.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation("ProductVersion", "9.0.0");

            modelBuilder.Entity("PelvaNorExchange.Data.EntityStorage", b =>
            {
                // The database generates the value on insert, so a new EntityStorage leaves Id
                // unset until it is saved.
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

                // The key is nullable, so a storage row may have no collector at all. The index
                // declared below covers this foreign key.
                b.Property<int?>("ServerSubscriptionEntityStorageId")
                    .HasColumnType("INTEGER");

                b.HasKey("Id");

                b.HasIndex("ServerSubscriptionEntityStorageId");

                b.ToTable("Storage");

                // CustomerKey is required and also the discriminator. Rows of the base type hold
                // the value EntityStorage in it.
                b.HasDiscriminator<string>("CustomerKey").HasValue("EntityStorage");
            });

            modelBuilder.Entity("PelvaNorExchange.EntityFramework.Entity", b =>
            {
                // The Entities primary key, generated on insert the same way as Storage.Id.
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

                // Boolean flags map to INTEGER columns holding 0 or 1.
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

                // LogonUri doubles as the discriminator for every type mapped to Entities. Derived
                // types set their own values through HasDiscriminator below.
                b.HasDiscriminator<string>("LogonUri").HasValue("Entity");
            });

            modelBuilder.Entity("PelvaNorExchange.EntityFramework.PelvaNorExchangeCollector", b =>
            {
                // Joins the Entities table instead of getting its own, adding a RectifierPrefix
                // column.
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
                // Inherits from PelvaNorExchangeServer, so these rows also carry
                // ImportPathLastSend.
                b.HasBaseType("PelvaNorExchange.EntityFramework.PelvaNorExchangeServer");

                b.Property<string>("ImportPath")
                    .HasColumnType("TEXT");

                // The property is stored under the column name ImportPathRegex1, not
                // ImportPathRegex.
                b.Property<string>("ImportPathRegex")
                    .HasColumnType("TEXT")
                    .HasColumnName("ImportPathRegex1");

                b.HasDiscriminator().HasValue("PelvaNorExchangeServerFile");
            });

            modelBuilder.Entity("PelvaNorExchange.EntityFramework.PelvaNorExchangeServerWeb", b =>
            {
                // A second subtype of PelvaNorExchangeServer, whose Url columns share the Entities
                // table with every other type.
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
                // Links a storage row to at most one collector through
                // ServerSubscriptionEntityStorageId, with the collector's NameMappings as the
                // inverse collection.
                b.HasOne("PelvaNorExchange.EntityFramework.PelvaNorExchangeCollector", "Collector")
                    .WithMany("NameMappings")
                    .HasForeignKey("ServerSubscriptionEntityStorageId");

                b.Navigation("Collector");
            });

            modelBuilder.Entity("PelvaNorExchange.EntityFramework.PelvaNorExchangeCollector", b =>
            {
                // Completes the pair, so NameMappings on the collector and Collector on the
                // storage row describe the same relationship.
                b.Navigation("NameMappings");
            });
        }
    }
}
