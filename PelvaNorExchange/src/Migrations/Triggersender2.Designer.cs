using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using PelvaNorExchange.EntityFramework;

#nullable disable

namespace PelvaNorExchange.Migrations
{
    [DbContext(typeof(DatabaseContext))]
    [Microsoft.EntityFrameworkCore.Migrations.MigrationAttribute("20221011122826_Triggersender2")]
    partial class Triggersender2
    {
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation("ProductVersion", "7.0.9");

            modelBuilder.Entity("PelvaNorExchange.EntityFramework.Entities.CustomSource", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("Channel")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Type")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<TimeSpan?>("Offset")
                        .HasColumnType("TEXT");

                    b.Property<DateTime?>("Since")
                        .HasColumnType("TEXT");

                    b.Property<int>("Variant")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DataSourceId")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("DataSourceId");

                    b.ToTable("CustomSources");

                    b.HasDiscriminator<string>("Type").HasValue("CustomSource");
                });

            modelBuilder.Entity("PelvaNorExchange.EntityFramework.Entities.DataSource", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("Address")
                        .HasColumnType("TEXT");

                    b.Property<string>("Type")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("Unlock_Password")
                        .HasColumnType("TEXT");

                    b.Property<TimeSpan?>("Unlock_Time")
                        .HasColumnType("TEXT");

                    b.Property<bool>("Unlock_TimerEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Unlock_TimerAddress")
                        .HasColumnType("TEXT");

                    b.Property<int>("Unlock_TimerSendOnPort")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.ToTable("DataSources");

                    b.HasDiscriminator<string>("Type").HasValue("DataSource");
                });

            modelBuilder.Entity("PelvaNorExchange.EntityFramework.Entities.Event", b =>
                {
                    b.Property<int>("EventId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("MainSource")
                        .HasColumnType("INTEGER");

                    b.Property<string>("League")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("EventName")
                        .HasColumnType("TEXT");

                    b.Property<TimeSpan?>("StartOffset")
                        .HasColumnType("TEXT");

                    b.Property<DateTime?>("LeagueChangeTime")
                        .HasColumnType("TEXT");

                    b.Property<int>("Variant")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("Status")
                        .HasColumnType("INTEGER");

                    b.HasKey("EventId");

                    b.HasIndex("Status");

                    b.ToTable("Events");

                    b.HasDiscriminator<string>("League").HasValue("Event");
                });

            modelBuilder.Entity("PelvaNorExchange.EntityFramework.Entities.Pusher", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<bool>("Enabled")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Address")
                        .HasColumnType("TEXT");

                    b.Property<string>("Type")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("Password")
                        .HasColumnType("TEXT");

                    b.Property<TimeSpan?>("Interval")
                        .HasColumnType("TEXT");

                    b.Property<bool>("SendResults")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("SendStartList")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Username")
                        .HasColumnType("TEXT");

                    b.Property<int>("Port")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Path")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.ToTable("Pushers");

                    b.HasDiscriminator<string>("Type").HasValue("Pusher");
                });

            modelBuilder.Entity("PelvaNorExchange.EntityFramework.Entities.SourceFile", b =>
                {
                    b.HasBaseType("PelvaNorExchange.EntityFramework.Entities.DataSource");

                    b.Property<string>("Driver")
                        .HasColumnType("TEXT");

                    b.Property<string>("ExtendProperties")
                        .HasColumnType("TEXT");

                    b.HasDiscriminator().HasValue("SourceFile");
                });

            modelBuilder.Entity("PelvaNorExchange.EntityFramework.Entities.SourceSRR", b =>
                {
                    b.HasBaseType("PelvaNorExchange.EntityFramework.Entities.DataSource");

                    b.Property<string>("Arsc1")
                        .HasColumnType("TEXT");

                    b.Property<string>("Arsc2")
                        .HasColumnType("TEXT");

                    b.Property<string>("Arsc3")
                        .HasColumnType("TEXT");

                    b.Property<string>("Arsc4")
                        .HasColumnType("TEXT");

                    b.Property<string>("Arsc5")
                        .HasColumnType("TEXT");

                    b.Property<string>("Arsc6")
                        .HasColumnType("TEXT");

                    b.Property<string>("Arsc7")
                        .HasColumnType("TEXT");

                    b.HasDiscriminator().HasValue("SourceSRR");
                });

            modelBuilder.Entity("PelvaNorExchange.EntityFramework.Entities.SourceTimelink", b =>
                {
                    b.HasBaseType("PelvaNorExchange.EntityFramework.Entities.DataSource");

                    b.Property<string>("Functionality")
                        .HasColumnType("TEXT");

                    b.HasDiscriminator().HasValue("SourceTimelink");
                });

            modelBuilder.Entity("PelvaNorExchange.EntityFramework.Entities.SourceTise", b =>
                {
                    b.HasBaseType("PelvaNorExchange.EntityFramework.Entities.DataSource");

                    b.Property<string>("CSV")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType("TEXT");

                    b.Property<string>("Categories")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType("TEXT");

                    b.Property<string>("Events")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType("TEXT");

                    b.Property<string>("TiseCSVMap")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType("TEXT");

                    b.HasDiscriminator().HasValue("SourceTise");
                });

            modelBuilder.Entity("PelvaNorExchange.EntityFramework.Entities.SourceUdp", b =>
                {
                    b.HasBaseType("PelvaNorExchange.EntityFramework.Entities.DataSource");

                    b.Property<string>("Separator")
                        .HasColumnType("TEXT");

                    b.Property<string>("ExtendPropertis")
                        .HasColumnType("TEXT")
                        .HasColumnName("ExtendProperties");

                    b.HasDiscriminator().HasValue("SourceUdp");
                });

            modelBuilder.Entity("PelvaNorExchange.EntityFramework.Entities.SourceWebHook", b =>
                {
                    b.HasBaseType("PelvaNorExchange.EntityFramework.Entities.DataSource");

                    b.Property<string>("Finish")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType("TEXT");

                    b.Property<string>("FinishCallOff")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType("TEXT");

                    b.Property<string>("PathComplete")
                        .HasColumnType("TEXT");

                    b.Property<string>("PathLegacy")
                        .HasColumnType("TEXT");

                    b.Property<string>("Restart")
                        .HasColumnType("TEXT");

                    b.Property<string>("Start")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType("TEXT");

                    b.Property<string>("StartCallOff")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType("TEXT");

                    b.HasDiscriminator().HasValue("SourceWebHook");
                });

            modelBuilder.Entity("PelvaNorExchange.EntityFramework.Entities.CustomSource", b =>
                {
                    b.HasOne("PelvaNorExchange.EntityFramework.Entities.DataSource", "DataSource")
                        .WithMany("CustomSources")
                        .HasForeignKey("DataSourceId");

                    b.Navigation("DataSource");
                });

            modelBuilder.Entity("PelvaNorExchange.EntityFramework.Entities.Event", b =>
                {
                    b.HasOne("PelvaNorExchange.EntityFramework.Entities.Pusher", "ActiveSource")
                        .WithMany("Events")
                        .HasForeignKey("Status");

                    b.Navigation("ActiveSource");
                });

            modelBuilder.Entity("PelvaNorExchange.EntityFramework.Entities.DataSource", b =>
                {
                    b.Navigation("CustomSources");
                });

            modelBuilder.Entity("PelvaNorExchange.EntityFramework.Entities.Pusher", b =>
                {
                    b.Navigation("Events");
                });
#pragma warning restore 612, 618
        }
    }
}
