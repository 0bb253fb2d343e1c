/*
 * Adds one unique composite index to the Requests table and records the full entity model the
 * database context has once that index exists. Up is the only schema change: it creates the index
 * over OriginUUID, IsProcessed and UUID. BuildTargetModel rebuilds the model as a snapshot. It
 * declares each entity type with its column names, types and lengths, its keys and its indexes. It
 * also maps the request and response subtypes into shared tables through an integer Type column,
 * and ends with the one-to-one link from a response to its request. The migration tooling compares
 * this snapshot with the current model when the next migration is added, so it must keep matching
 * the schema that Up leaves behind.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using WellaLio.Storage.Indexing.Domain;

#nullable disable

namespace WellaLio.Storage.Indexing.Migrations
{
    /// <summary>
    /// The DbContext attribute ties this migration to DatabaseContext, and the identifier in the
    /// Migration attribute fixes its place in the ordered sequence of migrations applied to that
    /// context.
    /// </summary>
    [DbContext(typeof(DatabaseContext))]
    [Migration("20200930103027_AddRequestOriginUuidIsProcessedUuidIndex")]
    class AddRequestOriginUuidIsProcessedUuidIndex : Migration
    {
        /// <summary>
        /// Applies the schema change when the database is migrated forward. The index is unique
        /// over the three columns together, so an insert or update is rejected only when another
        /// row already has the same OriginUUID, the same IsProcessed and the same UUID.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A null builder fails here with an ArgumentNullException that names the parameter,
            // before any index call is attempted.
            if (migrationBuilder == null)
            {
                throw new ArgumentNullException(nameof(migrationBuilder));
            }

            // The name, table and column order here must match the
            // RequestOriginUuidIsProcessedUuid index declared for ReceiptRegistrationRequest
            // further down. If they differ, the snapshot and the real schema disagree, and the
            // next model comparison would produce another index change. Column order also decides
            // which lookups the index can serve, since its leading columns are OriginUUID and then
            // IsProcessed.
            migrationBuilder.CreateIndex(
                name: "RequestOriginUuidIsProcessedUuid",
                table: "Requests",
                columns: new[] { "OriginUUID", "IsProcessed", "UUID" },
                unique: true);
        }

        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.3");

            // A result shape with no key declared in this snapshot, holding two text UUID columns
            // and a nullable integer ResponseId, mapped to a table of the same name.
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

            // Backups, Certificates and Identities share one layout: a generated integer Id key,
            // Address and BlocksCount held as uint in INTEGER columns, and Date held as a long.
            // Their Address indexes are not unique, so several rows may share one address, unlike
            // requests and responses below.
            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.Backup", b =>
                {
                    // ValueGeneratedOnAdd means Id is assigned when a row is inserted, so new
                    // entities are added with it unset.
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

                    // CashRegisterCode is stored in a column named ORP, is required and is limited
                    // to 17 characters. The same mapping repeats on every entity with this
                    // property, so changing the column means changing each entity.
                    b.Property<string>("CashRegisterCode")
                        .IsRequired()
                        .HasMaxLength(17)
                        .HasColumnType("TEXT")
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
                        .HasMaxLength(17)
                        .HasColumnType("TEXT")
                        .HasColumnName("ORP");

                    b.Property<long>("Date")
                        .HasColumnType("INTEGER")
                        .HasColumnName("Date");

                    b.HasKey("Id");

                    b.HasIndex("Address")
                        .HasName("IdentityAddress");

                    b.ToTable("Identities");
                });

            // Base of the request hierarchy: every request subtype is stored in the single
            // Requests table, told apart by the Type column, and the primary key constraint is
            // named RequestId.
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
                        .HasMaxLength(17)
                        .HasColumnType("TEXT")
                        .HasColumnName("ORP");

                    b.Property<long>("Date")
                        .HasColumnType("INTEGER")
                        .HasColumnName("Date");

                    // ExternalId, up to 40 characters, and InternalId, up to 36, are optional.
                    // OriginUUID and UUID are required and are also limited to 36 characters.
                    b.Property<string>("ExternalId")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT")
                        .HasColumnName("ExternalId");

                    b.Property<string>("InternalId")
                        .HasMaxLength(36)
                        .HasColumnType("TEXT")
                        .HasColumnName("InternalId");

                    // IsProcessed is a nullable bool stored as INTEGER, so a request row may hold
                    // true, false or no value at all.
                    b.Property<bool?>("IsProcessed")
                        .HasColumnType("INTEGER")
                        .HasColumnName("IsProcessed");

                    b.Property<string>("OriginUUID")
                        .IsRequired()
                        .HasMaxLength(36)
                        .HasColumnType("TEXT")
                        .HasColumnName("OriginUUID");

                    // SendingCount takes part in several unique indexes below. A second row whose
                    // other indexed values are equal is accepted only if its SendingCount differs.
                    b.Property<uint>("SendingCount")
                        .HasColumnType("INTEGER")
                        .HasColumnName("SendingCount");

                    b.Property<int>("Type")
                        .HasColumnType("INTEGER")
                        .HasColumnName("Type");

                    b.Property<string>("UUID")
                        .IsRequired()
                        .HasMaxLength(36)
                        .HasColumnType("TEXT")
                        .HasColumnName("UUID");

                    b.HasKey("Id")
                        .HasName("RequestId");

                    // No two requests may share an Address, although Backups, Certificates,
                    // Identities and Unknowns allow shared addresses.
                    b.HasIndex("Address")
                        .IsUnique()
                        .HasName("RequestAddress");

                    // UUID is unique on its own, which is what lets the response relationship at
                    // the end use it as the principal key.
                    b.HasIndex("UUID")
                        .IsUnique()
                        .HasName("RequestUuid");

                    // Example: rows with OriginUUID A and SendingCount 1, and with A and 2, are
                    // both allowed; a second row with A and 1 is rejected.
                    b.HasIndex("OriginUUID", "SendingCount")
                        .IsUnique()
                        .HasName("RequestOriginUuidSendingCount");

                    // These two indexes apply the same rule per ORP code: the same ExternalId, or
                    // the same InternalId, may appear again only with another SendingCount.
                    // Whether rows with a null ExternalId or InternalId conflict depends on how
                    // the database engine treats nulls in unique indexes.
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

                    // The int Type column is the discriminator for the hierarchy.
                    // ReceiptRegistrationRequest is given value 0 and LocationRegistrationRequest
                    // value 1 further down.
                    b.HasDiscriminator<int>("Type");
                });

            // A flat shape that pairs request columns, prefixed Request, with response columns,
            // prefixed Response. The receipt number fields are nullable, and only
            // ReceiptRegistrationRequest declares those values. Every response field is nullable
            // or text, so a row can carry a request without any response values.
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

            // Base of the response hierarchy, stored in Responses with the same Type discriminator
            // scheme as requests. Unlike on requests, IsProcessed is a required, non-nullable bool
            // here.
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
                        .HasMaxLength(17)
                        .HasColumnType("TEXT")
                        .HasColumnName("ORP");

                    b.Property<long>("Date")
                        .HasColumnType("INTEGER")
                        .HasColumnName("Date");

                    b.Property<bool>("IsProcessed")
                        .HasColumnType("INTEGER")
                        .HasColumnName("IsProcessed");

                    // RequestUUID is required and is the foreign key to a request's UUID. The
                    // unique RequestUUID index below limits each request to at most one response.
                    b.Property<string>("RequestUUID")
                        .IsRequired()
                        .HasMaxLength(36)
                        .HasColumnType("TEXT")
                        .HasColumnName("RequestUUID");

                    b.Property<int>("Type")
                        .HasColumnType("INTEGER")
                        .HasColumnName("Type");

                    b.HasKey("Id")
                        .HasName("ResponseId");

                    // As with requests, each response Address is unique across the Responses
                    // table.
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

            // Unknowns keep only the generated Id, Address and BlocksCount, with a non-unique
            // Address index like the backup, certificate and identity tables.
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

            // A shape made only of boolean flags, each stored as INTEGER, mapped to its own table
            // name with no key declared here.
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

            // The response counterpart: six boolean flags stored as INTEGER, with no key declared
            // here.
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

            // LocationRegistrationRequest adds no columns of its own; it is the request subtype
            // stored with Type 1.
            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.LocationRegistrationRequest", b =>
                {
                    b.HasBaseType("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.RegistrationRequest");

                    b.HasDiscriminator().HasValue(1);
                });

            // ReceiptRegistrationRequest is the subtype stored with Type 0 and adds three receipt
            // columns to the shared Requests table.
            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.ReceiptRegistrationRequest", b =>
                {
                    b.HasBaseType("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.RegistrationRequest");

                    // ReceiptNumber is a uint, ReceiptNumberMonth a byte (0 to 255) and
                    // ReceiptNumberYear a ushort (0 to 65535). These types bound the values; the
                    // model itself applies no narrower range.
                    b.Property<uint>("ReceiptNumber")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ReceiptNumber");

                    b.Property<byte>("ReceiptNumberMonth")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ReceiptNumberMonth");

                    b.Property<ushort>("ReceiptNumberYear")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ReceiptNumberYear");

                    // Although declared on the subtype, these indexes cover columns of the shared
                    // Requests table. Example for this one: for origin A, one row with IsProcessed
                    // true and one with false can coexist, but a second row with A and true is
                    // rejected.
                    b.HasIndex("OriginUUID", "IsProcessed")
                        .IsUnique()
                        .HasName("RequestOriginUuidIsProcessed");

                    // The index that Up creates. Keep its name and column list identical to the
                    // CreateIndex call.
                    b.HasIndex("OriginUUID", "IsProcessed", "UUID")
                        .IsUnique()
                        .HasName("RequestOriginUuidIsProcessedUuid");

                    // A row conflicts here only when ORP code, OriginUUID, IsProcessed,
                    // SendingCount and Address all equal those of another row.
                    b.HasIndex("CashRegisterCode", "OriginUUID", "IsProcessed", "SendingCount", "Address")
                        .IsUnique()
                        .HasName("RequestOrpOriginUuidIsProcessedSendingCountAddress");

                    // Receipt identity per ORP code. Example: code C, receipt 5, month 3 and year
                    // Y with SendingCount 1 is accepted once. The same receipt with SendingCount 2
                    // is also accepted, but a repeat with SendingCount 1 is rejected.
                    b.HasIndex("CashRegisterCode", "ReceiptNumber", "ReceiptNumberMonth", "ReceiptNumberYear", "SendingCount")
                        .IsUnique()
                        .HasName("RequestOrpReceiptNumberMonthYearSendingCount");

                    b.HasDiscriminator().HasValue(0);
                });

            // The two response subtypes add no columns: LocationRegistrationResponse is Type 1,
            // and ReceiptRegistrationResponse below is Type 0.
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

            // Relationships are declared in a second block for RegistrationResponse, after every
            // entity type above exists, so both ends can be referenced by name.
            modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.RegistrationResponse", b =>
                {
                    // One-to-one: each response's RequestUUID points at a request's UUID, which
                    // serves as an alternate principal key in place of Id. IsRequired makes the
                    // link mandatory. Restrict means deleting a request that still has a response
                    // fails instead of removing the response. The navigations are Request on the
                    // response and Response on the request.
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
