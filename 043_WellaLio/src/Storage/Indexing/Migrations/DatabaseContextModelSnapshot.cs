/*
 * Describes the full storage schema of the indexing database: each table, its column types and
 * names, keys, indexes and the one relationship, which links requests to responses. Requests and
 * responses each share one table across their subtypes, and an integer Type column picks the
 * receipt or location subtype. Backups, certificates, identities and unknowns are plain tables
 * indexed by Address. The validation result and request-response types are column sets with no
 * declared key. BuildModel must match the model DatabaseContext builds, since migrations tooling
 * computes the next migration from the difference between the two.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using WellaLio.Storage.Indexing.Domain;

namespace WellaLio.Storage.Indexing.Migrations
{
	/// <summary>
	/// The attribute ties this snapshot to DatabaseContext, so migration commands for that context
	/// compare against this model and not another one.
	/// </summary>
	[DbContext(typeof(DatabaseContext))]
	internal class DatabaseContextModelSnapshot : ModelSnapshot
	{
		/// <summary>
		/// Entities are named by full type-name strings rather than typeof, so this method holds
		/// the schema as data and does not bind to the current entity classes.
		/// </summary>
		protected override void BuildModel(ModelBuilder modelBuilder)
		{
#pragma warning disable 612, 618
			modelBuilder
				.HasAnnotation("ProductVersion", "3.1.3");

			// No HasKey is declared for this type; its three columns only describe the shape of a
			// result row.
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

			// Every numeric column, including uint and long properties, is stored with column type
			// INTEGER, and strings use TEXT.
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

					// This Address index is not unique, so several backups may share one address;
					// the Requests and Responses tables make Address unique instead.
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

					// The CashRegisterCode property is stored in a column named ORP and holds at
					// most 17 characters, and IsRequired makes the column non-null.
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

			// Receipt and location requests share this table, and the Type discriminator at the
			// end of this block tells their rows apart.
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

					// ExternalId and InternalId are optional strings capped at 40 and 36
					// characters; the composite unique indexes below pair each of them with the
					// register code and SendingCount.
					b.Property<string>("ExternalId")
						.HasMaxLength(40)
						.HasColumnType("TEXT")
						.HasColumnName("ExternalId");

					b.Property<string>("InternalId")
						.HasMaxLength(36)
						.HasColumnType("TEXT")
						.HasColumnName("InternalId");

					// IsProcessed is a nullable bool, so a request row can be true, false or not
					// yet set. On responses this column is a non-nullable bool.
					b.Property<bool?>("IsProcessed")
						.HasColumnType("INTEGER")
						.HasColumnName("IsProcessed");

					b.Property<string>("OriginUUID")
						.IsRequired()
						.HasMaxLength(36)
						.HasColumnType("TEXT")
						.HasColumnName("OriginUUID");

					// SendingCount sits in several unique indexes, which is what lets a request
					// with the same identifiers be stored again, provided each stored copy has a
					// different count.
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

					// HasName sets the primary key constraint name to RequestId instead of the
					// default name.
					b.HasKey("Id")
						.HasName("RequestId");

					// A unique Address means no two requests, of any subtype, can point to the
					// same address.
					b.HasIndex("Address")
						.IsUnique()
						.HasName("RequestAddress");

					// UUID is unique, which lets it serve as the principal key that responses
					// reference through RequestUUID.
					b.HasIndex("UUID")
						.IsUnique()
						.HasName("RequestUuid");

					// Example: rows with OriginUUID "a" and SendingCount 0 and 1 are both
					// accepted, but a second row with "a" and 0 violates this index and the insert
					// fails.
					b.HasIndex("OriginUUID", "SendingCount")
						.IsUnique()
						.HasName("RequestOriginUuidSendingCount");

					// For one register code, an ExternalId can repeat only with a different
					// SendingCount; the next index applies the same rule to InternalId.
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

					// The int Type property is the discriminator, and the subtype blocks below
					// give it 0 for receipt and 1 for location.
					b.HasDiscriminator<int>("Type");
				});

			// This type flattens request columns and response columns into one row with no key.
			// Every Response column is nullable, so a row can carry a request whose response
			// fields are all null.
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

					// The receipt number parts are nullable here, because only receipt requests
					// carry them.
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

			// Receipt and location responses share this table, and Type is the discriminator, as
			// it is for requests.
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

					// IsProcessed is non-nullable on responses, unlike the nullable column on
					// requests.
					b.Property<bool>("IsProcessed")
						.HasColumnType("INTEGER")
						.HasColumnName("IsProcessed");

					// RequestUUID is the required foreign key to a request's UUID, configured in
					// the relationship block at the end.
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

					b.HasIndex("Address")
						.IsUnique()
						.HasName("ResponseAddress");

					// A unique RequestUUID means each request can have at most one response row,
					// which matches the one-to-one relationship declared below.
					b.HasIndex("RequestUUID")
						.IsUnique()
						.HasName("ResponseRequestUuid");

					b.HasIndex("CashRegisterCode", "Type", "Address")
						.IsUnique()
						.HasName("ResponseOrpTypeAddress");

					b.ToTable("Responses");

					b.HasDiscriminator<int>("Type");
				});

			// Unknowns keep only an address and a block count, with no register code or date.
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

			// Each column is a bool flag produced by checking a request entry, covering duplicate
			// identifiers, equal fields and retry validity. No key is declared.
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

			// Holds the bool flags from checking a response entry: which fields match, plus
			// whether a response with the request UUID exists.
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
					// The location subtype adds no columns of its own and is stored in the
					// Requests table.
					b.HasBaseType("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.RegistrationRequest");

					// Rows with Type equal to 1 load as location requests.
					b.HasDiscriminator().HasValue(1);
				});

			modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.ReceiptRegistrationRequest", b =>
				{
					b.HasBaseType("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.RegistrationRequest");

					// These receipt number columns live in the shared Requests table. They belong
					// only to the receipt subtype.
					b.Property<uint>("ReceiptNumber")
						.HasColumnType("INTEGER")
						.HasColumnName("ReceiptNumber");

					b.Property<byte>("ReceiptNumberMonth")
						.HasColumnType("INTEGER")
						.HasColumnName("ReceiptNumberMonth");

					b.Property<ushort>("ReceiptNumberYear")
						.HasColumnType("INTEGER")
						.HasColumnName("ReceiptNumberYear");

					// Declared on the receipt subtype but built over the shared table's columns,
					// so each OriginUUID can appear with each IsProcessed value only once.
					b.HasIndex("OriginUUID", "IsProcessed")
						.IsUnique()
						.HasName("RequestOriginUuidIsProcessed");

					b.HasIndex("OriginUUID", "IsProcessed", "UUID")
						.IsUnique()
						.HasName("RequestOriginUuidIsProcessedUuid");

					// Adds Address to the combination of register code, origin, processed state
					// and count; because Address is already unique in this table, any row that
					// passes the Address index also passes this one.
					b.HasIndex("CashRegisterCode", "OriginUUID", "IsProcessed", "SendingCount", "Address")
						.IsUnique()
						.HasName("RequestOrpOriginUuidIsProcessedSendingCountAddress");

					// One receipt number, month and year under a register code can be stored again
					// only with a new SendingCount. Example: receipt 5 for month 3 with counts 0
					// and 1 is accepted, but a second count 0 fails.
					b.HasIndex("CashRegisterCode", "ReceiptNumber", "ReceiptNumberMonth", "ReceiptNumberYear", "SendingCount")
						.IsUnique()
						.HasName("RequestOrpReceiptNumberMonthYearSendingCount");

					// Rows with Type equal to 0 load as receipt requests.
					b.HasDiscriminator().HasValue(0);
				});

			modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.LocationRegistrationResponse", b =>
				{
					b.HasBaseType("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.RegistrationResponse");

					// Location responses use discriminator value 1, and receipt responses below
					// use 0, matching the request subtypes.
					b.HasDiscriminator().HasValue(1);
				});

			modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.ReceiptRegistrationResponse", b =>
				{
					b.HasBaseType("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.RegistrationResponse");

					b.HasDiscriminator().HasValue(0);
				});

			// The relationship is configured in a separate block after every entity is declared,
			// so both of its ends already exist when it is set up.
			modelBuilder.Entity("WellaLio.Infrastructure.Storage.Indexing.Domain.Entities.RegistrationResponse", b =>
				{
					// This is a one-to-one link from Response.RequestUUID to Request.UUID rather
					// than to the Id key. Restrict blocks deleting a request that still has a
					// response, and IsRequired makes the foreign key mandatory.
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
