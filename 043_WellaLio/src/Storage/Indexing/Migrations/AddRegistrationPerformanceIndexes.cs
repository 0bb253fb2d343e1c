/*
 * Adds three non-unique lookup indexes to the Registrations table in Up and removes the same three
 * by name in Down. BuildTargetModel records the whole model as it stands after this step, so the
 * migration tooling can compare it with the current model when the next migration is generated.
 * The two attributes on the class tie the migration to DatabaseContext and give it the id that EF
 * Core sorts by to fix the order in which migrations run and to record this one as applied.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using WellaLio.Storage.Indexing.Domain;
using System;

namespace WellaLio.Storage.Indexing.Migrations
{
    [DbContext(typeof(DatabaseContext))]
    [Migration("20200720080851_AddRegistrationPerformanceIndexes")]
    internal class AddRegistrationPerformanceIndexes : Migration
    {
        /// <summary>
        /// None of the three indexes is marked unique, so rows with equal values are still
        /// accepted. Their names match the HasName calls for the Registrations entity in
        /// BuildTargetModel, and they must stay matched or the next model comparison would see a
        /// difference.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Column order matters for a composite index: lookups on ReceiptNumber alone, or on
            // number plus month, can seek on it, while a lookup on year alone cannot. Unlike the
            // unique RegistrationReceiptNumber index, which leads with the ORP code, this one
            // leaves out the cash register code, so it serves a receipt number search across all
            // registers.
            migrationBuilder.CreateIndex(
                name: "RegistrationOrpReceiptNumber",
                table: "Registrations",
                columns: new[] { "ReceiptNumber", "ReceiptNumberMonth", "ReceiptNumberYear" });

            // The unique index on (ORP, ExternalId) leads with the ORP code, so a search by
            // ExternalId alone cannot seek on it; this index covers ExternalId by itself.
            migrationBuilder.CreateIndex(
                name: "RegistrationOrpExternalId",
                table: "Registrations",
                column: "ExternalId");

            // The same reasoning applies to InternalId: the unique (ORP, InternalId) index cannot
            // serve a search by InternalId alone.
            migrationBuilder.CreateIndex(
                name: "RegistrationOrpInternalId",
                table: "Registrations",
                column: "InternalId");
        }

        /// <summary>
        /// Down undoes Up by dropping each index by name and table, so the names here must equal
        /// those given in Up exactly. The three indexes do not depend on one another, so the drop
        /// order carries no meaning.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropIndex(
                name: "RegistrationOrpReceiptNumber",
                table: "Registrations");

            migrationBuilder.DropIndex(
                name: "RegistrationOrpExternalId",
                table: "Registrations");

            migrationBuilder.DropIndex(
                name: "RegistrationOrpInternalId",
                table: "Registrations");
        }

        /// <summary>
        /// The entity types are named by string rather than by class, so this snapshot keeps
        /// working even if the entity classes change later. Integer, unsigned, long and nullable
        /// bool properties all map to INTEGER columns, and strings map to TEXT.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Records which tooling generated this snapshot; it does not affect the schema.
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.3");

            // Id is an integer key that the database generates on insert. The index on Address is
            // not unique, so several backups may share an address.
            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.Backup", b =>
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

            // Has the same columns as Backup plus the cash register code, and the index on Address
            // is again not unique.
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

                    // The property is named CashRegisterCode, but its column is ORP; LINQ queries
                    // use the property name and the SQL uses ORP. It is required and limited to 17
                    // characters.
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

            // Same shape as Certificate, stored in the Identities table.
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

            // Base of a table-per-hierarchy mapping: Registration, LocationRegistration and
            // ReceiptRegistration all share the Registrations table, and the Type column tells
            // their rows apart.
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

                    // Gives the primary key constraint its own name, RegistrationId.
                    b.HasKey("Id")
                        .HasName("RegistrationId");

                    b.HasIndex("CashRegisterCode")
                        .HasName("RegistrationOrp");

                    // These two single-column indexes are the ones Up creates; declaring them here
                    // keeps the snapshot in step with the database.
                    b.HasIndex("ExternalId")
                        .HasName("RegistrationOrpExternalId");

                    b.HasIndex("InternalId")
                        .HasName("RegistrationOrpInternalId");

                    // OriginUUID must be unique because RegistrationRequest uses it as the
                    // principal key of its foreign key, in place of Id.
                    b.HasIndex("OriginUUID")
                        .IsUnique()
                        .HasName("RegistrationOriginUuid");

                    // Uniqueness is per cash register: the same ExternalId may appear under two
                    // different ORP codes, but a second row with the same ORP and ExternalId is
                    // rejected.
                    b.HasIndex("CashRegisterCode", "ExternalId")
                        .IsUnique()
                        .HasName("RegistrationExternalId");

                    b.HasIndex("CashRegisterCode", "InternalId")
                        .IsUnique()
                        .HasName("RegistrationInternalId");

                    b.ToTable("Registrations");

                    // Type is the int discriminator; LocationRegistration is given value 1 and
                    // ReceiptRegistration value 0 below.
                    b.HasDiscriminator<int>("Type");
                });

            // Unlike Backup, this entity has a unique Address index, so no two requests may share
            // an address.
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

                    // Requests for one registration cannot share a SendingCount: a second row with
                    // the same OriginUUID and SendingCount 1 is rejected.
                    b.HasIndex("OriginUUID", "SendingCount")
                        .IsUnique()
                        .HasName("RequestSendingCount");

                    b.ToTable("Requests");
                });

            // A response is linked to its request by UUID, which is both unique and required.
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

                    // Nullable bool stored as INTEGER, so a response can hold true, false or no
                    // value.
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

            // Holds only Address and BlocksCount, with no Date column, in the Unknowns table.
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

            // Adds no columns of its own; its rows are told apart only by discriminator value 1.
            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.LocationRegistration", b =>
                {
                    b.HasBaseType("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.Registration");

                    b.HasDiscriminator().HasValue(1);
                });

            // Adds three receipt number columns to the shared Registrations table. Because
            // location rows share the table, those rows do not fill these columns.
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

                    // This is the same index that Up creates for these three columns.
                    b.HasIndex("ReceiptNumber", "ReceiptNumberMonth", "ReceiptNumberYear")
                        .HasName("RegistrationOrpReceiptNumber");

                    // Uniqueness is per register and period: the same receipt number under the
                    // same ORP code is accepted in a different month or year, but not twice in one
                    // month.
                    b.HasIndex("CashRegisterCode", "ReceiptNumberYear", "ReceiptNumberMonth", "ReceiptNumber")
                        .IsUnique()
                        .HasName("RegistrationReceiptNumber");

                    b.HasDiscriminator().HasValue(0);
                });

            // A request must belong to a Registration, and it is joined on OriginUUID to
            // OriginUUID rather than on Id; one registration has many requests through the
            // Requests navigation. Restrict blocks deleting a registration while any request still
            // refers to it.
            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.RegistrationRequest", b =>
                {
                    b.HasOne("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.Registration", "Registration")
                        .WithMany("Requests")
                        .HasForeignKey("OriginUUID")
                        .HasPrincipalKey("OriginUUID")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();
                });

            // One-to-one link: the response UUID refers to the request UUID, and the unique
            // ResponseUuid index allows at most one response per request. Restrict blocks deleting
            // a request that still has a response.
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
