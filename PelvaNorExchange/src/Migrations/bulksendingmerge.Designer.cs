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
    [Migration("20230419172138_bulksendingmerge")]
    public partial class bulksendingmerge : Migration
    {
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation(@"ProductVersion", @"5.0.6")
                .HasAnnotation(@"Relational:MaxIdentifierLength", false)
                .HasAnnotation(@"Relational:Annotation", false)
                .HasAnnotation(@"Sqlite:Autoincrement", true);

            modelBuilder.Entity(@"PelvaNorExchange.Data.Action", b =>
                {
                    b.Property<int>(@"Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType(@"INTEGER");

                    b.Property<int>(@"Idx")
                        .HasColumnType(@"INTEGER");

                    b.Property<bool>(@"Resend")
                        .HasColumnType(@"INTEGER");

                    b.Property<string>(@"Type")
                        .IsRequired()
                        .HasColumnType(@"TEXT");

                    b.Property<string>(@"EventName")
                        .HasColumnType(@"TEXT");

                    b.Property<string>(@"FileName")
                        .HasColumnType(@"TEXT");

                    b.Property<TimeSpan?>(@"GunTime")
                        .HasColumnType(@"TEXT");

                    b.Property<DateTime?>(@"Time")
                        .HasColumnType(@"TEXT");

                    b.Property<int>(@"CourseId")
                        .HasColumnType(@"INTEGER");

                    b.Property<int?>(@"SenderId")
                        .HasColumnType(@"INTEGER");

                    b.HasKey(@"Id");

                    b.HasIndex(@"SenderId");

                    b.ToTable(@"Action");

                    b.HasDiscriminator<string>(@"Type").HasValue(@"Action");

                    b.UseTphMappingStrategy();
                });

            modelBuilder.Entity(@"PelvaNorExchange.Data.Add", b =>
                {
                    b.Property<int>(@"Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType(@"INTEGER");

                    b.Property<bool>(@"ELIEResendCourse")
                        .HasColumnType(@"INTEGER");

                    b.Property<string>(@"OutputFilter")
                        .HasColumnType(@"TEXT");

                    b.Property<string>(@"Type")
                        .IsRequired()
                        .HasColumnType(@"TEXT");

                    b.Property<string>(@"EventName")
                        .HasColumnType(@"TEXT");

                    b.Property<string>(@"FileName")
                        .HasColumnType(@"TEXT");

                    b.Property<TimeSpan?>(@"GunTime")
                        .HasColumnType(@"TEXT");

                    b.Property<bool>(@"KeepPending")
                        .HasColumnType(@"INTEGER");

                    b.Property<bool>(@"MergeGenderCategories")
                        .HasColumnType(@"INTEGER");

                    b.Property<bool>(@"NoHeader")
                        .HasColumnType(@"INTEGER");

                    b.Property<string>(@"NumberRange")
                        .HasColumnType(@"TEXT");

                    b.Property<int>(@"Part")
                        .HasColumnType(@"INTEGER");

                    b.Property<string>(@"Output")
                        .HasColumnType(@"TEXT");

                    b.HasKey(@"Id");

                    b.ToTable(@"Add");

                    b.HasDiscriminator<string>(@"Type").HasValue(@"Add");

                    b.UseTphMappingStrategy();
                });

            modelBuilder.Entity(@"PelvaNorExchange.Data.CourseAction", b =>
                {
                    b.Property<int>(@"Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType(@"INTEGER");

                    b.Property<int>(@"Idx")
                        .HasColumnType(@"INTEGER");

                    b.Property<string>(@"Type")
                        .IsRequired()
                        .HasColumnType(@"TEXT");

                    b.Property<string>(@"EventName")
                        .HasColumnType(@"TEXT");

                    b.Property<TimeSpan?>(@"GunTime")
                        .HasColumnType(@"TEXT");

                    b.Property<DateTime?>(@"Time")
                        .HasColumnType(@"TEXT");

                    b.Property<int>(@"Part")
                        .HasColumnType(@"INTEGER");

                    b.Property<int?>(@"CourseId")
                        .HasColumnType(@"INTEGER");

                    b.HasKey(@"Id");

                    b.HasIndex(@"CourseId");

                    b.ToTable(@"CourseAction");

                    b.HasDiscriminator<string>(@"Type").HasValue(@"CourseAction");

                    b.UseTphMappingStrategy();
                });

            modelBuilder.Entity(@"PelvaNorExchange.Data.Course", b =>
                {
                    b.Property<int>(@"Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType(@"INTEGER");

                    b.Property<bool>(@"KeepPending")
                        .HasColumnType(@"INTEGER");

                    b.Property<string>(@"OutputFilter")
                        .HasColumnType(@"TEXT");

                    b.Property<string>(@"Type")
                        .IsRequired()
                        .HasColumnType(@"TEXT");

                    b.Property<string>(@"EventName")
                        .HasColumnType(@"TEXT");

                    b.Property<bool>(@"NoHeader")
                        .HasColumnType(@"INTEGER");

                    b.Property<string>(@"NumberRange")
                        .HasColumnType(@"TEXT");

                    b.Property<int>(@"Part")
                        .HasColumnType(@"INTEGER");

                    b.Property<string>(@"Output")
                        .HasColumnType(@"TEXT");

                    b.HasKey(@"Id");

                    b.ToTable(@"Course");

                    b.HasDiscriminator<string>(@"Type").HasValue(@"Course");

                    b.UseTphMappingStrategy();
                });

            modelBuilder.Entity(@"PelvaNorExchange.Data.ELIE", b =>
                {
                    b.HasBaseType(@"PelvaNorExchange.Data.Action");

                    b.Property<string>(@"Domain")
                        .HasColumnType(@"TEXT");

                    b.Property<string>(@"Organization")
                        .HasColumnType(@"TEXT");

                    b.ToTable(@"ELIE");

                    b.HasDiscriminator().HasValue(@"ELIE");
                });

            modelBuilder.Entity(@"PelvaNorExchange.Data.IBM", b =>
                {
                    b.HasBaseType(@"PelvaNorExchange.Data.Action");

                    b.Property<string>(@"Organization")
                        .HasColumnType(@"TEXT");

                    b.Property<string>(@"OrganizationOutput")
                        .HasColumnType(@"TEXT");

                    b.Property<string>(@"Password")
                        .HasColumnType(@"TEXT");

                    b.Property<string>(@"Service")
                        .HasColumnType(@"TEXT");

                    b.Property<string>(@"Username")
                        .HasColumnType(@"TEXT");

                    b.Property<string>(@"Domain")
                        .HasColumnType(@"TEXT");

                    b.Property<string>(@"Output")
                        .HasColumnType(@"TEXT");

                    b.ToTable(@"IBM");

                    b.HasDiscriminator().HasValue(@"IBM");
                });

            modelBuilder.Entity(@"PelvaNorExchange.Data.MA", b =>
                {
                    b.HasBaseType(@"PelvaNorExchange.Data.Action");

                    b.Property<string>(@"ResendEvent")
                        .HasColumnType(@"TEXT");

                    b.ToTable(@"MA");

                    b.HasDiscriminator().HasValue(@"MA");
                });

            modelBuilder.Entity(@"PelvaNorExchange.Data.Copernicus", b =>
                {
                    b.HasBaseType(@"PelvaNorExchange.Data.Action");

                    b.Property<string>(@"Output")
                        .HasColumnType(@"TEXT");

                    b.Property<string>(@"Format")
                        .HasColumnType(@"TEXT");

                    b.ToTable(@"Copernicus", null, t =>
                        {
                            t.Property(@"Output")
                                .HasColumnName(@"Copernicus_Output");
                        });

                    b.HasDiscriminator().HasValue(@"Copernicus");
                });

            modelBuilder.Entity(@"PelvaNorExchange.Data.URLAction", b =>
                {
                    b.HasBaseType(@"PelvaNorExchange.Data.Action");

                    b.Property<string>(@"Address")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType(@"TEXT");

                    b.Property<string>(@"Password")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType(@"TEXT");

                    b.Property<string>(@"Username")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType(@"TEXT");

                    b.Property<string>(@"Headers")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType(@"TEXT");

                    b.ToTable(@"URLAction");

                    b.HasDiscriminator().HasValue(@"URLAction");
                });

            modelBuilder.Entity(@"PelvaNorExchange.Data.FTPAction", b =>
                {
                    b.HasBaseType(@"PelvaNorExchange.Data.Action");

                    b.Property<string>(@"Address")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType(@"TEXT");

                    b.Property<string>(@"Password")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType(@"TEXT");

                    b.Property<string>(@"Directory")
                        .HasColumnType(@"TEXT");

                    b.Property<string>(@"FileMask")
                        .HasColumnType(@"TEXT");

                    b.Property<string>(@"Protocol")
                        .HasColumnType(@"TEXT");

                    b.Property<string>(@"Username")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType(@"TEXT");

                    b.Property<string>(@"Headers")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType(@"TEXT");

                    b.ToTable(@"FTPAction");

                    b.HasDiscriminator().HasValue(@"FTPAction");
                });

            modelBuilder.Entity(@"PelvaNorExchange.Data.Action", b =>
                {
                    b.HasOne(@"PelvaNorExchange.Data.ActionSender", @"Sender")
                        .WithMany(@"Actions")
                        .HasForeignKey(@"SenderId");

                    b.Navigation(@"Sender");
                });

            modelBuilder.Entity(@"PelvaNorExchange.Data.CourseAction", b =>
                {
                    b.HasOne(@"PelvaNorExchange.Data.Course", @"Course")
                        .WithMany(@"Add")
                        .HasForeignKey(@"CourseId");

                    b.Navigation(@"Course");
                });

            modelBuilder.Entity(@"PelvaNorExchange.Data.ActionSender", b =>
                {
                    b.Navigation(@"Actions");
                });

            modelBuilder.Entity(@"PelvaNorExchange.Data.Course", b =>
                {
                    b.Navigation(@"Add");
                });
#pragma warning restore 612, 618
        }
    }
}
