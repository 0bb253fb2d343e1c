using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace WellaLio.Storage.Indexing.Migrations
{
    partial class InitialCreate
    {
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.3");

            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Backup", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<uint>("Address")
                        .HasColumnType("INTEGER")
                        .HasColumnName("Address");

                    b.Property<uint>("BlocksCount")
                        .HasColumnType("INTEGER")
                        .HasColumnName("BlocksCount");

                    b.Property<long>("Date")
                        .HasColumnType("INTEGER")
                        .HasColumnName("Date");

                    b.HasKey("Id");

                    b.ToTable("Backups");
                });

            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.Certificate", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<uint>("Address")
                        .HasColumnType("INTEGER")
                        .HasColumnName("Address");

                    b.Property<uint>("BlocksCount")
                        .HasColumnType("INTEGER")
                        .HasColumnName("BlocksCount");

                    b.Property<string>("CashRegisterCode")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasColumnName("ORP")
                        .HasMaxLength(17);

                    b.Property<long>("Date")
                        .HasColumnType("INTEGER")
                        .HasColumnName("Date");

                    b.HasKey("Id");

                    b.ToTable("Certificates");
                });

            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.Identity", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<uint>("Address")
                        .HasColumnType("INTEGER")
                        .HasColumnName("Address");

                    b.Property<uint>("BlocksCount")
                        .HasColumnType("INTEGER")
                        .HasColumnName("BlocksCount");

                    b.Property<string>("CashRegisterCode")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasColumnName("ORP")
                        .HasMaxLength(17);

                    b.Property<long>("Date")
                        .HasColumnType("INTEGER")
                        .HasColumnName("Date");

                    b.HasKey("Id");

                    b.ToTable("Identities");
                });

            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.Registration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("CashRegisterCode")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasColumnName("ORP")
                        .HasMaxLength(17);

                    b.Property<string>("ExternalId")
                        .HasColumnType("TEXT")
                        .HasColumnName("ExternalId")
                        .HasMaxLength(40);

                    b.Property<string>("InternalId")
                        .HasColumnType("TEXT")
                        .HasColumnName("InternalId")
                        .HasMaxLength(36);

                    b.Property<string>("OriginUUID")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasColumnName("OriginUUID")
                        .HasMaxLength(36);

                    b.Property<int>("Type")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id")
                        .HasName("RegistrationId");

                    b.HasIndex("CashRegisterCode")
                        .HasName("RegistrationOrp");

                    b.HasIndex("CashRegisterCode", "ExternalId")
                        .IsUnique()
                        .HasName("RegistrationExternalId");

                    b.HasIndex("CashRegisterCode", "InternalId")
                        .IsUnique()
                        .HasName("RegistrationInternalId");

                    b.ToTable("Registrations");

                    b.HasDiscriminator<int>("Type");
                });

            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.RegistrationRequest", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<uint>("Address")
                        .HasColumnType("INTEGER")
                        .HasColumnName("Address");

                    b.Property<uint>("BlocksCount")
                        .HasColumnType("INTEGER")
                        .HasColumnName("BlocksCount");

                    b.Property<long>("Date")
                        .HasColumnType("INTEGER")
                        .HasColumnName("Date");

                    b.Property<string>("OriginUUID")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasColumnName("OriginUUID")
                        .HasMaxLength(36);

                    b.Property<uint>("SendingCount")
                        .HasColumnType("INTEGER")
                        .HasColumnName("SendingCount");

                    b.Property<string>("UUID")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasColumnName("UUID")
                        .HasMaxLength(36);

                    b.HasKey("Id")
                        .HasName("RequestId");

                    b.HasIndex("Address")
                        .IsUnique()
                        .HasName("RequestAddress");

                    b.HasIndex("Date")
                        .HasName("RequestDate");

                    b.HasIndex("UUID")
                        .IsUnique()
                        .HasName("RequestUuid");

                    b.HasIndex("OriginUUID", "SendingCount")
                        .IsUnique()
                        .HasName("RequestSendingCountOriginUuid");

                    b.ToTable("Requests");
                });

            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.RegistrationResponse", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<uint>("Address")
                        .HasColumnType("INTEGER")
                        .HasColumnName("Address");

                    b.Property<uint>("BlocksCount")
                        .HasColumnType("INTEGER")
                        .HasColumnName("BlocksCount");

                    b.Property<long>("Date")
                        .HasColumnType("INTEGER")
                        .HasColumnName("Date");

                    b.Property<bool?>("IsProcessed")
                        .HasColumnType("INTEGER")
                        .HasColumnName("IsProcessed");

                    b.Property<string>("UUID")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasColumnName("UUID")
                        .HasMaxLength(36);

                    b.HasKey("Id")
                        .HasName("ResponseId");

                    b.HasIndex("Address")
                        .IsUnique()
                        .HasName("ResponseAddress");

                    b.HasIndex("Date")
                        .HasName("ResponseDate");

                    b.HasIndex("UUID")
                        .IsUnique()
                        .HasName("ResponseUuid");

                    b.ToTable("Responses");
                });

            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Unknown", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<uint>("Address")
                        .HasColumnType("INTEGER")
                        .HasColumnName("Address");

                    b.Property<uint>("BlocksCount")
                        .HasColumnType("INTEGER")
                        .HasColumnName("BlocksCount");

                    b.HasKey("Id");

                    b.ToTable("Unknowns");
                });

            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.LocationRegistration", b =>
                {
                    b.HasBaseType("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.Registration");

                    b.HasDiscriminator()
                        .HasValue(1);
                });

            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.ReceiptRegistration", b =>
                {
                    b.HasBaseType("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.Registration");

                    b.Property<uint>("ReceiptNumber")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ReceiptNumber");

                    b.Property<byte>("ReceiptNumberMonth")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ReceiptNumberMonth");

                    b.Property<ushort>("ReceiptNumberYear")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ReceiptNumberYear");

                    b.HasIndex("CashRegisterCode", "ReceiptNumberYear", "ReceiptNumberMonth", "ReceiptNumber")
                        .IsUnique()
                        .HasName("RegistrationReceiptNumber");

                    b.HasDiscriminator()
                        .HasValue(0);
                });

            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.RegistrationRequest", b =>
                {
                    b.HasOne("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.Registration", "Registration")
                        .WithMany("Requests")
                        .HasForeignKey("OriginUUID")
                        .HasConstraintName("RegistrationOriginUuid")
                        .HasPrincipalKey("OriginUUID")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.RegistrationResponse", b =>
                {
                    b.HasOne("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.RegistrationRequest", "Request")
                        .WithOne("Response")
                        .HasForeignKey("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.RegistrationResponse", "UUID")
                        .HasPrincipalKey("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.RegistrationRequest", "UUID")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();
                });
        }
    }
}
