using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using WellaLio.Storage.Indexing.Domain;

namespace WellaLio.Storage.Indexing.Migrations
{
    [DbContext(typeof(DatabaseContext))]
    [Migration("20200630115352_AddMissingIndexes")]
    internal partial class AddMissingIndexes
    {
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder.HasAnnotation("ProductVersion", "3.1.3");

            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Backup", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<uint>("Address")
                        .HasColumnName("Address")
                        .HasColumnType("INTEGER");

                    b.Property<uint>("BlocksCount")
                        .HasColumnName("BlocksCount")
                        .HasColumnType("INTEGER");

                    b.Property<long>("Date")
                        .HasColumnName("Date")
                        .HasColumnType("INTEGER");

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
                        .HasColumnName("Address")
                        .HasColumnType("INTEGER");

                    b.Property<uint>("BlocksCount")
                        .HasColumnName("BlocksCount")
                        .HasColumnType("INTEGER");

                    b.Property<string>("CashRegisterCode")
                        .IsRequired()
                        .HasColumnName("ORP")
                        .HasColumnType("TEXT")
                        .HasMaxLength(17);

                    b.Property<long>("Date")
                        .HasColumnName("Date")
                        .HasColumnType("INTEGER");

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
                        .HasColumnName("Address")
                        .HasColumnType("INTEGER");

                    b.Property<uint>("BlocksCount")
                        .HasColumnName("BlocksCount")
                        .HasColumnType("INTEGER");

                    b.Property<string>("CashRegisterCode")
                        .IsRequired()
                        .HasColumnName("ORP")
                        .HasColumnType("TEXT")
                        .HasMaxLength(17);

                    b.Property<long>("Date")
                        .HasColumnName("Date")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("Address")
                        .HasName("IdentityAddress");

                    b.ToTable("Identities");
                });

            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.Registration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("CashRegisterCode")
                        .IsRequired()
                        .HasColumnName("ORP")
                        .HasColumnType("TEXT")
                        .HasMaxLength(17);

                    b.Property<string>("ExternalId")
                        .HasColumnName("ExternalId")
                        .HasColumnType("TEXT")
                        .HasMaxLength(40);

                    b.Property<string>("InternalId")
                        .HasColumnName("InternalId")
                        .HasColumnType("TEXT")
                        .HasMaxLength(36);

                    b.Property<string>("OriginUUID")
                        .IsRequired()
                        .HasColumnName("OriginUUID")
                        .HasColumnType("TEXT")
                        .HasMaxLength(36);

                    b.Property<int>("Type")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id")
                        .HasName("RegistrationId");

                    b.HasIndex("CashRegisterCode")
                        .HasName("RegistrationOrp");

                    b.HasIndex("OriginUUID")
                        .IsUnique()
                        .HasName("RegistrationOriginUuid");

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
                        .HasColumnName("Address")
                        .HasColumnType("INTEGER");

                    b.Property<uint>("BlocksCount")
                        .HasColumnName("BlocksCount")
                        .HasColumnType("INTEGER");

                    b.Property<long>("Date")
                        .HasColumnName("Date")
                        .HasColumnType("INTEGER");

                    b.Property<string>("OriginUUID")
                        .IsRequired()
                        .HasColumnName("OriginUUID")
                        .HasColumnType("TEXT")
                        .HasMaxLength(36);

                    b.Property<uint>("SendingCount")
                        .HasColumnName("SendingCount")
                        .HasColumnType("INTEGER");

                    b.Property<string>("UUID")
                        .IsRequired()
                        .HasColumnName("UUID")
                        .HasColumnType("TEXT")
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
                        .HasName("RequestSendingCount");

                    b.ToTable("Requests");
                });

            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.RegistrationResponse", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<uint>("Address")
                        .HasColumnName("Address")
                        .HasColumnType("INTEGER");

                    b.Property<uint>("BlocksCount")
                        .HasColumnName("BlocksCount")
                        .HasColumnType("INTEGER");

                    b.Property<long>("Date")
                        .HasColumnName("Date")
                        .HasColumnType("INTEGER");

                    b.Property<bool?>("IsProcessed")
                        .HasColumnName("IsProcessed")
                        .HasColumnType("INTEGER");

                    b.Property<string>("UUID")
                        .IsRequired()
                        .HasColumnName("UUID")
                        .HasColumnType("TEXT")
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

                    b.HasIndex("UUID", "IsProcessed")
                        .IsUnique()
                        .HasName("ResponseIsProcessed");

                    b.ToTable("Responses");
                });

            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Unknown", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<uint>("Address")
                        .HasColumnName("Address")
                        .HasColumnType("INTEGER");

                    b.Property<uint>("BlocksCount")
                        .HasColumnName("BlocksCount")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("Address")
                        .HasName("UnknownAddress");

                    b.ToTable("Unknowns");
                });

            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.LocationRegistration", b =>
                {
                    b.HasBaseType("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.Registration");

                    b.HasDiscriminator().HasValue(1);
                });

            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.ReceiptRegistration", b =>
                {
                    b.HasBaseType("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.Registration");

                    b.Property<uint>("ReceiptNumber")
                        .HasColumnName("ReceiptNumber")
                        .HasColumnType("INTEGER");

                    b.Property<byte>("ReceiptNumberMonth")
                        .HasColumnName("ReceiptNumberMonth")
                        .HasColumnType("INTEGER");

                    b.Property<ushort>("ReceiptNumberYear")
                        .HasColumnName("ReceiptNumberYear")
                        .HasColumnType("INTEGER");

                    b.HasIndex("CashRegisterCode", "ReceiptNumberYear", "ReceiptNumberMonth", "ReceiptNumber")
                        .IsUnique()
                        .HasName("RegistrationReceiptNumber");

                    b.HasDiscriminator().HasValue(0);
                });

            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.RegistrationRequest", b =>
                {
                    b.HasOne("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.Registration", "Registration")
                        .WithMany("Requests")
                        .HasForeignKey("OriginUUID")
                        .HasPrincipalKey("OriginUUID")
                        .OnDelete(DeleteBehavior.Restrict)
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
#pragma warning restore 612, 618
        }
    }
}
