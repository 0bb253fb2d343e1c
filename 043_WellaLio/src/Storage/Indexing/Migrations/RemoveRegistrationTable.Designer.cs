#nullable disable

using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Migrations;

namespace WellaLio.Storage.Indexing.Migrations {
    partial class RemoveRegistrationTable
    {
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder.HasAnnotation("ProductVersion", "3.1.3");

            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.DuplicateRegistrationBatchIsProcessedValidationResult", b =>
                {
                    b.Property<string>("OriginUUID")
                        .HasColumnType("TEXT");

                    b.Property<string>("RequestUUID")
                        .HasColumnType("TEXT");

                    b.Property<int?>("ResponseId")
                        .HasColumnType("INTEGER");

                    b.ToTable("DuplicateRegistrationBatchIsProcessedValidationResult");
                });

            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.Backup", b =>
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

                    b.HasIndex("Address")
                        .HasName("BackupAddress");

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
                        .HasMaxLength(17)
                        .HasColumnName("ORP");

                    b.Property<long>("Date")
                        .HasColumnType("INTEGER")
                        .HasColumnName("Date");

                    b.HasKey("Id");

                    b.HasIndex("Address")
                        .HasName("CertificateAddress");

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
                        .HasMaxLength(17)
                        .HasColumnName("ORP");

                    b.Property<long>("Date")
                        .HasColumnType("INTEGER")
                        .HasColumnName("Date");

                    b.HasKey("Id");

                    b.HasIndex("Address")
                        .HasName("IdentityAddress");

                    b.ToTable("Identities");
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

                    b.Property<string>("CashRegisterCode")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasMaxLength(17)
                        .HasColumnName("ORP");

                    b.Property<long>("Date")
                        .HasColumnType("INTEGER")
                        .HasColumnName("Date");

                    b.Property<string>("ExternalId")
                        .HasColumnType("TEXT")
                        .HasMaxLength(40)
                        .HasColumnName("ExternalId");

                    b.Property<string>("InternalId")
                        .HasColumnType("TEXT")
                        .HasMaxLength(36)
                        .HasColumnName("InternalId");

                    b.Property<bool?>("IsProcessed")
                        .HasColumnType("INTEGER")
                        .HasColumnName("IsProcessed");

                    b.Property<string>("OriginUUID")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasMaxLength(36)
                        .HasColumnName("OriginUUID");

                    b.Property<uint>("SendingCount")
                        .HasColumnType("INTEGER")
                        .HasColumnName("SendingCount");

                    b.Property<int>("Type")
                        .HasColumnType("INTEGER")
                        .HasColumnName("Type");

                    b.Property<string>("UUID")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasMaxLength(36)
                        .HasColumnName("UUID");

                    b.HasKey("Id")
                        .HasName("RequestId");

                    b.HasIndex("Address")
                        .IsUnique()
                        .HasName("RequestAddress");

                    b.HasIndex("UUID")
                        .IsUnique()
                        .HasName("RequestUuid");

                    b.HasIndex("OriginUUID", "SendingCount")
                        .IsUnique()
                        .HasName("RequestOriginUuidSendingCount");

                    b.HasIndex("CashRegisterCode", "ExternalId", "SendingCount")
                        .IsUnique()
                        .HasName("RequestOrpExternalIdSendingCount");

                    b.HasIndex("CashRegisterCode", "InternalId", "SendingCount")
                        .IsUnique()
                        .HasName("RequestOrpInternalIdSendingCount");

                    b.HasIndex("CashRegisterCode", "Type", "Address")
                        .IsUnique()
                        .HasName("RequestOrpTypeAddress");

                    b.ToTable("Requests");
                    b.HasDiscriminator<int>("Type");
                });

            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.RegistrationRequestResponse", b =>
                {
                    b.Property<uint>("RequestAddress")
                        .HasColumnType("INTEGER");

                    b.Property<uint>("RequestBlocksCount")
                        .HasColumnType("INTEGER");

                    b.Property<long>("RequestDate")
                        .HasColumnType("INTEGER");

                    b.Property<string>("RequestExternalId")
                        .HasColumnType("TEXT");

                    b.Property<int>("RequestId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("RequestInternalId")
                        .HasColumnType("TEXT");

                    b.Property<bool?>("RequestIsProcessed")
                        .HasColumnType("INTEGER");

                    b.Property<string>("RequestORP")
                        .HasColumnType("TEXT");

                    b.Property<string>("RequestOriginUUID")
                        .HasColumnType("TEXT");

                    b.Property<uint?>("RequestReceiptNumber")
                        .HasColumnType("INTEGER");

                    b.Property<byte?>("RequestReceiptNumberMonth")
                        .HasColumnType("INTEGER");

                    b.Property<ushort?>("RequestReceiptNumberYear")
                        .HasColumnType("INTEGER");

                    b.Property<uint>("RequestSendingCount")
                        .HasColumnType("INTEGER");

                    b.Property<int>("RequestType")
                        .HasColumnType("INTEGER");

                    b.Property<string>("RequestUUID")
                        .HasColumnType("TEXT");

                    b.Property<uint?>("ResponseAddress")
                        .HasColumnType("INTEGER");

                    b.Property<uint?>("ResponseBlocksCount")
                        .HasColumnType("INTEGER");

                    b.Property<long?>("ResponseDate")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("ResponseId")
                        .HasColumnType("INTEGER");

                    b.Property<bool?>("ResponseIsProcessed")
                        .HasColumnType("INTEGER");

                    b.Property<string>("ResponseORP")
                        .HasColumnType("TEXT");

                    b.Property<string>("ResponseRequestUUID")
                        .HasColumnType("TEXT");

                    b.Property<int?>("ResponseType")
                        .HasColumnType("INTEGER");

                    b.ToTable("RegistrationRequestResponse");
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

                    b.Property<string>("CashRegisterCode")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasMaxLength(17)
                        .HasColumnName("ORP");

                    b.Property<long>("Date")
                        .HasColumnType("INTEGER")
                        .HasColumnName("Date");

                    b.Property<bool>("IsProcessed")
                        .HasColumnType("INTEGER")
                        .HasColumnName("IsProcessed");

                    b.Property<string>("RequestUUID")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasMaxLength(36)
                        .HasColumnName("RequestUUID");

                    b.Property<int>("Type")
                        .HasColumnType("INTEGER")
                        .HasColumnName("Type");

                    b.HasKey("Id")
                        .HasName("ResponseId");

                    b.HasIndex("Address")
                        .IsUnique()
                        .HasName("ResponseAddress");

                    b.HasIndex("RequestUUID")
                        .IsUnique()
                        .HasName("ResponseRequestUuid");

                    b.HasIndex("CashRegisterCode", "Type", "Address")
                        .IsUnique()
                        .HasName("ResponseOrpTypeAddress");

                    b.ToTable("Responses");
                    b.HasDiscriminator<int>("Type");
                });

            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.Unknown", b =>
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

                    b.HasIndex("Address")
                        .HasName("UnknownAddress");

                    b.ToTable("Unknowns");
                });

            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.RegistrationRequestEntryValidationResult", b =>
                {
                    b.Property<bool>("DuplicateExternalId")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("DuplicateInternalId")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("DuplicateOriginUUID")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("DuplicateReceiptNumberId")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("EqualAddress")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("EqualBlocksCount")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("EqualDate")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("EqualExternalId")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("EqualInternalId")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("EqualReceiptNumber")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("EqualReceiptNumberMonth")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("EqualReceiptNumberYear")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("EqualSendingCount")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("EqualType")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("EqualUUID")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsRetryRequest")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("ValidRetryIsProcessed")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("ValidRetrySendingCount")
                        .HasColumnType("INTEGER");

                    b.ToTable("RegistrationRequestEntryValidationResult");
                });

            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.RegistrationResponseEntryValidationResult", b =>
                {
                    b.Property<bool>("EqualAddress")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("EqualBlocksCount")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("EqualDate")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("EqualIsProcessed")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("EqualType")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("ExistsWithRequestUUID")
                        .HasColumnType("INTEGER");

                    b.ToTable("RegistrationResponseEntryValidationResult");
                });

            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.LocationRegistrationRequest", b =>
                {
                    b.HasBaseType("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.RegistrationRequest");

                    b.HasDiscriminator().HasValue(1);
                });

            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.ReceiptRegistrationRequest", b =>
                {
                    b.HasBaseType("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.RegistrationRequest");

                    b.Property<uint>("ReceiptNumber")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ReceiptNumber");

                    b.Property<byte>("ReceiptNumberMonth")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ReceiptNumberMonth");

                    b.Property<ushort>("ReceiptNumberYear")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ReceiptNumberYear");

                    b.HasIndex("OriginUUID", "IsProcessed")
                        .IsUnique()
                        .HasName("RequestOriginUuidIsProcessed");

                    b.HasIndex("CashRegisterCode", "OriginUUID", "IsProcessed", "Address")
                        .IsUnique()
                        .HasName("RequestOrpOriginUuidIsProcessedAddress");

                    b.HasIndex("CashRegisterCode", "ReceiptNumber", "ReceiptNumberMonth", "ReceiptNumberYear", "SendingCount")
                        .IsUnique()
                        .HasName("RequestOrpReceiptNumberMonthYearSendingCount");

                    b.HasDiscriminator().HasValue(0);
                });

            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.LocationRegistrationResponse", b =>
                {
                    b.HasBaseType("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.RegistrationResponse");

                    b.HasDiscriminator().HasValue(1);
                });

            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.ReceiptRegistrationResponse", b =>
                {
                    b.HasBaseType("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.RegistrationResponse");

                    b.HasDiscriminator().HasValue(0);
                });

            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.RegistrationResponse", b =>
                {
                    b.HasOne("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.RegistrationRequest", "Request")
                        .WithOne("Response")
                        .HasForeignKey("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.RegistrationResponse", "RequestUUID")
                        .HasPrincipalKey("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.RegistrationRequest", "UUID")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();
                });
#pragma warning restore 612, 618
        }
    }
}
