using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using PelvaNorExchange.EntityFramework;

#nullable disable

namespace PelvaNorExchange.Migrations
{
    [DbContext(typeof(DatabaseContext))]
    [Migration("20240409082139_triggers223")]
    public class triggers223 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation(StringTable.pfo(73691), StringTable.pfo(71939))
                .HasAnnotation(StringTable.pfo(71945), false)
                .HasAnnotation(StringTable.pfo(71968), false)
                .HasAnnotation(StringTable.pfo(72030), true);

            modelBuilder.Entity(StringTable.pfo(72010), b =>
                {
                    b.Property<int>(StringTable.pfo(45060))
                        .ValueGeneratedOnAdd()
                        .HasColumnType(StringTable.pfo(45186));

                    b.Property<int>(StringTable.pfo(45194))
                        .HasColumnType(StringTable.pfo(45186));

                    b.Property<bool>(StringTable.pfo(45238))
                        .HasColumnType(StringTable.pfo(45186));

                    b.Property<string>(StringTable.pfo(45222))
                        .IsRequired()
                        .HasMaxLength(21)
                        .HasColumnType(StringTable.pfo(45268));

                    b.Property<string>(StringTable.pfo(45265))
                        .HasColumnType(StringTable.pfo(45268));

                    b.Property<string>(StringTable.pfo(45669))
                        .HasColumnType(StringTable.pfo(45268));

                    b.Property<TimeSpan?>(StringTable.pfo(34688))
                        .HasColumnType(StringTable.pfo(45268));

                    b.Property<DateTime?>(StringTable.pfo(32855))
                        .HasColumnType(StringTable.pfo(45268));

                    b.Property<int>(StringTable.pfo(32862))
                        .HasColumnType(StringTable.pfo(45186));

                    b.Property<int?>(StringTable.pfo(32845))
                        .HasColumnType(StringTable.pfo(45186));

                    b.HasKey(StringTable.pfo(45060));

                    b.HasIndex(StringTable.pfo(32845));

                    b.ToTable(StringTable.pfo(32901));

                    b.HasDiscriminator<string>(StringTable.pfo(45222)).HasValue(StringTable.pfo(32955));

                    b.UseTphMappingStrategy();
                });

            modelBuilder.Entity(StringTable.pfo(72073), b =>
                {
                    b.Property<int>(StringTable.pfo(33046))
                        .ValueGeneratedOnAdd()
                        .HasColumnType(StringTable.pfo(33029));

                    b.Property<bool>(StringTable.pfo(33037))
                        .HasColumnType(StringTable.pfo(33029));

                    b.Property<string>(StringTable.pfo(33105))
                        .HasColumnType(StringTable.pfo(33221));

                    b.Property<string>(StringTable.pfo(33479))
                        .IsRequired()
                        .HasMaxLength(21)
                        .HasColumnType(StringTable.pfo(33221));

                    b.Property<string>(StringTable.pfo(33525))
                        .HasColumnType(StringTable.pfo(33221));

                    b.Property<string>(StringTable.pfo(33511))
                        .HasColumnType(StringTable.pfo(33221));

                    b.Property<TimeSpan?>(StringTable.pfo(36012))
                        .HasColumnType(StringTable.pfo(33221));

                    b.Property<bool>(StringTable.pfo(36051))
                        .HasColumnType(StringTable.pfo(33029));

                    b.Property<bool>(StringTable.pfo(36074))
                        .HasColumnType(StringTable.pfo(33029));

                    b.Property<bool>(StringTable.pfo(36100))
                        .HasColumnType(StringTable.pfo(33029));

                    b.Property<string>(StringTable.pfo(36199))
                        .HasColumnType(StringTable.pfo(33221));

                    b.Property<int>(StringTable.pfo(36249))
                        .HasColumnType(StringTable.pfo(33029));

                    b.Property<string>(StringTable.pfo(36794))
                        .HasColumnType(StringTable.pfo(33221));

                    b.Property<string>(StringTable.pfo(36782))
                        .HasColumnType(StringTable.pfo(33221));

                    b.Property<string>(StringTable.pfo(36824))
                        .HasColumnType(StringTable.pfo(33221));

                    b.HasKey(StringTable.pfo(33046));

                    b.ToTable(StringTable.pfo(36808));

                    b.HasDiscriminator<string>(StringTable.pfo(33479)).HasValue(StringTable.pfo(36837));

                    b.UseTphMappingStrategy();
                });

            modelBuilder.Entity(StringTable.pfo(72157), b =>
                {
                    b.Property<int>(StringTable.pfo(34898))
                        .ValueGeneratedOnAdd()
                        .HasColumnType(StringTable.pfo(34920));

                    b.Property<string>(StringTable.pfo(40907))
                        .IsRequired()
                        .HasMaxLength(34)
                        .HasColumnType(StringTable.pfo(40953));

                    b.Property<string>(StringTable.pfo(40929))
                        .HasColumnType(StringTable.pfo(40953));

                    b.Property<int>(StringTable.pfo(40942))
                        .HasColumnType(StringTable.pfo(34920));

                    b.Property<int?>(StringTable.pfo(38932))
                        .HasColumnType(StringTable.pfo(34920));

                    b.HasKey(StringTable.pfo(34898));

                    b.HasIndex(StringTable.pfo(38932));

                    b.ToTable(StringTable.pfo(38918));

                    b.HasDiscriminator<string>(StringTable.pfo(40907)).HasValue(StringTable.pfo(38918));

                    b.UseTphMappingStrategy();
                });

            modelBuilder.Entity(StringTable.pfo(72625), b =>
                {
                    b.Property<int>(StringTable.pfo(38980))
                        .ValueGeneratedOnAdd()
                        .HasColumnType(StringTable.pfo(38988));

                    b.Property<string>(StringTable.pfo(39028))
                        .IsRequired()
                        .HasMaxLength(34)
                        .HasColumnType(StringTable.pfo(39034));

                    b.Property<string>(StringTable.pfo(39015))
                        .HasColumnType(StringTable.pfo(39034));

                    b.Property<int>(StringTable.pfo(39020))
                        .HasColumnType(StringTable.pfo(38988));

                    b.Property<int?>(StringTable.pfo(57993))
                        .HasColumnType(StringTable.pfo(38988));

                    b.HasKey(StringTable.pfo(38980));

                    b.HasIndex(StringTable.pfo(57993));

                    b.ToTable(StringTable.pfo(58054));

                    b.HasDiscriminator<string>(StringTable.pfo(39028)).HasValue(StringTable.pfo(58054));

                    b.UseTphMappingStrategy();
                });

            modelBuilder.Entity(StringTable.pfo(91159), b =>
                {
                    b.Property<int>(StringTable.pfo(60072))
                        .ValueGeneratedOnAdd()
                        .HasColumnType(StringTable.pfo(60183));

                    b.Property<string>(StringTable.pfo(60191))
                        .HasColumnType(StringTable.pfo(60164));

                    b.Property<int>(StringTable.pfo(60161))
                        .HasColumnType(StringTable.pfo(60183));

                    b.HasKey(StringTable.pfo(60072));

                    b.ToTable(StringTable.pfo(60175));
                });

            modelBuilder.Entity(StringTable.pfo(93326), b =>
                {
                    b.HasBaseType(StringTable.pfo(62028));

                    b.Property<string>(StringTable.pfo(64995))
                        .HasColumnType(StringTable.pfo(65084));

                    b.Property<string>(StringTable.pfo(65081))
                        .HasColumnType(StringTable.pfo(65084));

                    b.ToTable(StringTable.pfo(65061), (string)null);

                    b.HasDiscriminator().HasValue(StringTable.pfo(65190));
                });

            modelBuilder.Entity(StringTable.pfo(93424), b =>
                {
                    b.HasBaseType(StringTable.pfo(65336));

                    b.Property<string>(StringTable.pfo(65379))
                        .HasColumnType(StringTable.pfo(65415));

                    b.Property<string>(StringTable.pfo(65460))
                        .HasColumnType(StringTable.pfo(65415));

                    b.Property<string>(StringTable.pfo(65451))
                        .HasColumnType(StringTable.pfo(65415));

                    b.Property<string>(StringTable.pfo(50944))
                        .HasColumnType(StringTable.pfo(65415));

                    b.Property<string>(StringTable.pfo(49370))
                        .HasColumnType(StringTable.pfo(65415));

                    b.Property<string>(StringTable.pfo(49411))
                        .HasColumnType(StringTable.pfo(65415));

                    b.Property<string>(StringTable.pfo(49419))
                        .HasColumnType(StringTable.pfo(65415));

                    b.Property<string>(StringTable.pfo(49458))
                        .HasColumnType(StringTable.pfo(65415));

                    b.ToTable(StringTable.pfo(49446), (string)null);

                    b.HasDiscriminator().HasValue(StringTable.pfo(49527));
                });

            modelBuilder.Entity(StringTable.pfo(94092), b =>
                {
                    b.HasBaseType(StringTable.pfo(49571));

                    b.Property<string>(StringTable.pfo(49632))
                        .HasColumnType(StringTable.pfo(49668));

                    b.Property<string>(StringTable.pfo(49665))
                        .HasColumnType(StringTable.pfo(49668));

                    b.HasDiscriminator().HasValue(StringTable.pfo(49717));
                });

            modelBuilder.Entity(StringTable.pfo(92290), b =>
                {
                    b.HasBaseType(StringTable.pfo(49706));

                    b.HasDiscriminator().HasValue(StringTable.pfo(49760));
                });

            modelBuilder.Entity(StringTable.pfo(94723), b =>
                {
                    b.HasBaseType(StringTable.pfo(49811));

                    b.HasDiscriminator().HasValue(StringTable.pfo(52898));
                });

            modelBuilder.Entity(StringTable.pfo(94786), b =>
                {
                    b.HasBaseType(StringTable.pfo(52988));

                    b.HasDiscriminator().HasValue(StringTable.pfo(53002));
                });

            modelBuilder.Entity(StringTable.pfo(72010), b =>
                {
                    b.HasOne(StringTable.pfo(54361), StringTable.pfo(54872))
                        .WithMany(StringTable.pfo(54891))
                        .HasForeignKey(StringTable.pfo(54227));

                    b.Navigation(StringTable.pfo(54872));
                });

            modelBuilder.Entity(StringTable.pfo(72157), b =>
                {
                    b.HasOne(StringTable.pfo(54214), StringTable.pfo(56374))
                        .WithMany(StringTable.pfo(56386))
                        .HasForeignKey(StringTable.pfo(56439));

                    b.Navigation(StringTable.pfo(56374));
                });

            modelBuilder.Entity(StringTable.pfo(72625), b =>
                {
                    b.HasOne(StringTable.pfo(56417), StringTable.pfo(56592))
                        .WithMany(StringTable.pfo(56612))
                        .HasForeignKey(StringTable.pfo(56621));

                    b.Navigation(StringTable.pfo(56592));
                });

            modelBuilder.Entity(StringTable.pfo(72073), b =>
                {
                    b.Navigation(StringTable.pfo(56671));
                });

            modelBuilder.Entity(StringTable.pfo(91159), b =>
                {
                    b.Navigation(StringTable.pfo(75466));

                    b.Navigation(StringTable.pfo(75494));
                });
#pragma warning restore 612, 618
        }
    }
}
