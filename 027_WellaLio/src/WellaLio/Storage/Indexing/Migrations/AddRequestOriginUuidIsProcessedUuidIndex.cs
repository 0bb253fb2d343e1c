/*
 * Adds a unique index over OriginUuid, IsProcessed and Uuid to the Documents table, and records
 * the full Entity Framework Core model that the schema should match once the index exists. Up
 * applies the change, Down refuses to undo it, and BuildTargetModel rebuilds the snapshot of every
 * indexed entity, table, key, index and relationship. The migrations tool compares that snapshot
 * with the live model to work out later schema differences, so it has to stay in step with the
 * entity mappings.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using WellaLio.Storage.Indexing;
using System;

#nullable disable

namespace WellaLio.Storage.Indexing.Migrations
{
    /// <summary>
    /// The DbContext attribute ties this migration to DatabaseContext, and the Migration id sets
    /// where it runs, because migrations are applied in the order of their ids.
    /// </summary>
    [DbContext(typeof(DatabaseContext))]
    [Migration("20200930103027_AddRequestOriginUuidIsProcessedUuidIndex")]
    internal class AddRequestOriginUuidIsProcessedUuidIndex : Migration
    {
        /// <summary>
        /// Creates the index only and leaves the existing columns and data as they are, so the step
        /// fails if the Documents table already holds rows that clash on the three columns.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The cast to object makes this a plain reference check that an overloaded equality
            // operator cannot change.
            if ((object)migrationBuilder == null)
            {
                throw new ArgumentNullException("migrationBuilder");
            }

            // The index is unique, so two rows with OriginUuid "a", IsProcessed 1 and Uuid "x"
            // clash. Rows whose IsProcessed is null do not clash on databases that treat NULLs in
            // a unique index as distinct, such as SQLite. The null argument passes no schema name.
            migrationBuilder.CreateIndex("IX_Documents_OriginUuid_IsProcessed_Uuid", "Documents", new string[3] { "OriginUuid", "IsProcessed", "Uuid" }, null, unique: true);
        }

        /// <summary>
        /// Rolling the database back past this migration throws instead of dropping the index, so a
        /// downgrade has to go around this step.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Describes the whole target model in string-named form, so it does not depend on the
        /// current entity classes.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Entity Framework reads this annotation as the longest identifier the provider
            // accepts when it generates names. The index names below are set explicitly.
            modelBuilder.HasAnnotation("Relational:MaxIdentifierLength", "63");
            modelBuilder.Entity("WellaLio.Storage.Indexing.AlternativeDispatchDocumentIndex", delegate (Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder b)
            {
                b.Property<int>("Id").ValueGeneratedOnAdd().HasColumnType("INTEGER");
                // Each uint property is stored in an INTEGER column. The four tables without a
                // discriminator put a plain, non-unique index on Number.
                b.Property<uint>("Number").HasColumnName("Number")
                    .HasColumnType("INTEGER");
                b.Property<uint>("SequentialNumber").HasColumnName("SequentialNumber")
                    .HasColumnType("INTEGER");
                b.Property<long>("Timestamp").HasColumnName("Timestamp")
                    .HasColumnType("INTEGER");
                b.HasKey("Id");
                b.HasIndex("Number").HasName("IX_AD_Documents_Number");
                b.ToTable("ADDocuments");
            });
            modelBuilder.Entity("WellaLio.Storage.Indexing.NonfiscalReceiptIndex", delegate (Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder b)
            {
                b.Property<int>("Id").ValueGeneratedOnAdd().HasColumnType("INTEGER");
                b.Property<uint>("Number").HasColumnName("Number")
                    .HasColumnType("INTEGER");
                b.Property<uint>("SequentialNumber").HasColumnName("SequentialNumber")
                    .HasColumnType("INTEGER");
                b.Property<string>("VariableSymbol").IsRequired().HasColumnName("VariableSymbol")
                    .HasColumnType("TEXT")
                    .HasMaxLength(17);
                b.Property<long>("Timestamp").HasColumnName("Timestamp")
                    .HasColumnType("INTEGER");
                b.HasKey("Id");
                b.HasIndex("Number").HasName("IX_NFR_Documents_Number");
                b.ToTable("NFRDocuments");
            });
            modelBuilder.Entity("WellaLio.Storage.Indexing.SalesReceiptPageIndex", delegate (Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder b)
            {
                b.Property<int>("Id").ValueGeneratedOnAdd().HasColumnType("INTEGER");
                b.Property<uint>("Number").HasColumnName("Number")
                    .HasColumnType("INTEGER");
                b.Property<uint>("SequentialNumber").HasColumnName("SequentialNumber")
                    .HasColumnType("INTEGER");
                b.Property<string>("VariableSymbol").IsRequired().HasColumnName("VariableSymbol")
                    .HasColumnType("TEXT")
                    .HasMaxLength(17);
                b.Property<long>("Timestamp").HasColumnName("Timestamp")
                    .HasColumnType("INTEGER");
                b.HasKey("Id");
                b.HasIndex("Number").HasName("IX_SRP_Documents_Number");
                b.ToTable("SRPDocuments");
            });
            // The base of a table-per-hierarchy mapping on the Documents table. It holds the
            // invoice and receipt rows, which are told apart by the Type column.
            modelBuilder.Entity("WellaLio.Storage.Indexing.ProcessedMessageIndex", delegate (Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder b)
            {
                b.Property<int>("Id").ValueGeneratedOnAdd().HasColumnType("INTEGER");
                b.Property<uint>("Number").HasColumnName("Number")
                    .HasColumnType("INTEGER");
                b.Property<uint>("SequentialNumber").HasColumnName("SequentialNumber")
                    .HasColumnType("INTEGER");
                b.Property<string>("VariableSymbol").IsRequired().HasColumnName("VariableSymbol")
                    .HasColumnType("TEXT")
                    .HasMaxLength(17);
                b.Property<long>("Timestamp").HasColumnName("Timestamp")
                    .HasColumnType("INTEGER");
                b.Property<string>("CustomerTaxId").HasColumnName("CustomerTaxId")
                    .HasColumnType("TEXT")
                    .HasMaxLength(40);
                b.Property<string>("CustomerContactId").HasColumnName("CustomerContactId")
                    .HasColumnType("TEXT")
                    .HasMaxLength(36);
                // IsProcessed is a nullable bool here. On ProformaInvoiceIndex it is a required
                // bool, so the two tables do not share the same null rules for this column.
                b.Property<bool?>("IsProcessed").HasColumnName("IsProcessed")
                    .HasColumnType("INTEGER");
                // OriginUuid, Uuid and CustomerContactId are capped at 36 characters, and Uuid is
                // the principal key that the proforma relationship at the end of the model points
                // to.
                b.Property<string>("OriginUuid").IsRequired().HasColumnName("OriginUuid")
                    .HasColumnType("TEXT")
                    .HasMaxLength(36);
                b.Property<uint>("VatPayerPatternVersion").HasColumnName("VatPayerPatternVersion")
                    .HasColumnType("INTEGER");
                b.Property<int>("Type").HasColumnName("Type")
                    .HasColumnType("INTEGER");
                b.Property<string>("Uuid").IsRequired().HasColumnName("Uuid")
                    .HasColumnType("TEXT")
                    .HasMaxLength(36);
                // The primary key name is set explicitly, so it does not follow the table name.
                b.HasKey("Id").HasName("PK_InvoiceDocuments");
                b.HasIndex("Number").IsUnique().HasName("IX_PI_Documents_Number");
                b.HasIndex("Uuid").IsUnique().HasName("IX_PI_OriginUuid");
                // Several index names do not list the same columns the index covers. Go by the
                // column list, not the name, when matching an index to a query or a constraint
                // error.
                b.HasIndex("OriginUuid", "VatPayerPatternVersion").IsUnique().HasName("IX_PI_Documents_CreatedByUuid_VatPayerPatternVersion_Number");
                b.HasIndex("VariableSymbol", "CustomerTaxId", "VatPayerPatternVersion").IsUnique().HasName("IX_PI_Documents_VariableSymbol_VatPayerPatternVat_Number_");
                b.HasIndex("VariableSymbol", "CustomerContactId", "VatPayerPatternVersion").IsUnique().HasName("IX_PI_Documents_VariableSymbol_CustomerContactId_VatPayerPatternVat_");
                b.HasIndex("VariableSymbol", "Type", "Number").IsUnique().HasName("IX_PI_Documents_VariableSymbol_VatPayerPatternVat_VatPayerPatternVersion_Number_");
                b.ToTable("Documents");
                // Type is both a mapped int property and the discriminator. InvoiceIndex is stored
                // with Type 1 and ReceiptIndex with Type 0.
                b.HasDiscriminator<int>("Type");
            });
            // A second table-per-hierarchy base, on the ProcessedMessages table, with its own Type
            // discriminator for the taxable and non-taxable proforma subtypes.
            modelBuilder.Entity("WellaLio.Storage.Indexing.ProformaInvoiceIndex", delegate (Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder b)
            {
                b.Property<int>("Id").ValueGeneratedOnAdd().HasColumnType("INTEGER");
                b.Property<uint>("Number").HasColumnName("Number")
                    .HasColumnType("INTEGER");
                b.Property<uint>("SequentialNumber").HasColumnName("SequentialNumber")
                    .HasColumnType("INTEGER");
                b.Property<string>("VariableSymbol").IsRequired().HasColumnName("VariableSymbol")
                    .HasColumnType("TEXT")
                    .HasMaxLength(17);
                b.Property<long>("Timestamp").HasColumnName("Timestamp")
                    .HasColumnType("INTEGER");
                b.Property<bool>("IsProcessed").HasColumnName("IsProcessed")
                    .HasColumnType("INTEGER");
                // SealSignature is the foreign key to ProcessedMessageIndex.Uuid. Its unique index
                // below also lets each processed message have at most one proforma.
                b.Property<string>("SealSignature").IsRequired().HasColumnName("SealSignature")
                    .HasColumnType("TEXT")
                    .HasMaxLength(36);
                b.Property<int>("Type").HasColumnName("Type")
                    .HasColumnType("INTEGER");
                b.HasKey("Id").HasName("PK_ProcessedMessages");
                b.HasIndex("Number").IsUnique().HasName("IX_ProcessedMessage_Number");
                b.HasIndex("SealSignature").IsUnique().HasName("IX_ProcessedMessage_Uuid");
                // Type sits between VariableSymbol and Number, so the same variable symbol and
                // number may repeat only under a different Type.
                b.HasIndex("VariableSymbol", "Type", "Number").IsUnique().HasName("IX_ProcessedMessage_Type_Number");
                b.ToTable("ProcessedMessages");
                b.HasDiscriminator<int>("Type");
            });
            // This entity has no VariableSymbol or Timestamp, unlike the other standalone tables.
            modelBuilder.Entity("WellaLio.Storage.Indexing.SalesReceiptIndex", delegate (Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder b)
            {
                b.Property<int>("Id").ValueGeneratedOnAdd().HasColumnType("INTEGER");
                b.Property<uint>("Number").HasColumnName("Number")
                    .HasColumnType("INTEGER");
                b.Property<uint>("SequentialNumber").HasColumnName("SequentialNumber")
                    .HasColumnType("INTEGER");
                b.HasKey("Id");
                b.HasIndex("Number").HasName("IX_R_Documents_Number");
                b.ToTable("RDocuments");
            });
            modelBuilder.Entity("WellaLio.Storage.Indexing.InvoiceIndex", delegate (Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder b)
            {
                b.HasBaseType("WellaLio.Storage.Indexing.ProcessedMessageIndex");
                // A derived type with no columns of its own, which stores its rows in Documents
                // with Type 1.
                b.HasDiscriminator().HasValue(1);
            });
            // The receipt subtype adds three columns to Documents, and because all its indexes are
            // declared here, they carry the Documents_ prefix.
            modelBuilder.Entity("WellaLio.Storage.Indexing.ReceiptIndex", delegate (Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder b)
            {
                b.HasBaseType("WellaLio.Storage.Indexing.ProcessedMessageIndex");
                b.Property<uint>("SalesReceiptPageNumber").HasColumnName("SalesReceiptPageNumber")
                    .HasColumnType("INTEGER");
                b.Property<byte>("BusinessPremiseType").HasColumnName("BusinessPremiseType")
                    .HasColumnType("INTEGER");
                b.Property<ushort>("DocumentBucketId").HasColumnName("DocumentBucketId")
                    .HasColumnType("INTEGER");
                // This index on only OriginUuid and IsProcessed is stricter than the one Up
                // creates. A second row with OriginUuid "a" and IsProcessed 1 is rejected here
                // even when its Uuid differs.
                b.HasIndex("OriginUuid", "IsProcessed").IsUnique().HasName("IX_Documents_OriginUuid_IsProcessed");
                // This is the same index that Up creates, so the snapshot matches the schema after
                // this migration.
                b.HasIndex("OriginUuid", "IsProcessed", "Uuid").IsUnique().HasName("IX_Documents_OriginUuid_IsProcessed_Uuid");
                b.HasIndex("VariableSymbol", "OriginUuid", "IsProcessed", "VatPayerPatternVersion", "Number").IsUnique().HasName("IX_Documents_VariableSymbol_OriginUuid_IsProcessed_VatPayerPatternVersion_Number");
                b.HasIndex("VariableSymbol", "SalesReceiptPageNumber", "BusinessPremiseType", "DocumentBucketId", "VatPayerPatternVersion").IsUnique().HasName("IX_Documents_BusinessPremiseId_SalesReceiptPageNumber_BusinessPremiseType_DocumentBucketId_OriginUuid");
                // Rows with Type 0 are read back as ReceiptIndex. Any Type value other than 0 or 1
                // has no matching type in this hierarchy.
                b.HasDiscriminator().HasValue(0);
            });
            // The discriminator values 1 for taxable and 0 for non-taxable are checked against the
            // ProcessedMessages Type column, not the Documents one.
            modelBuilder.Entity("WellaLio.Storage.Indexing.ProformaInvoiceTaxableIndex", delegate (Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder b)
            {
                b.HasBaseType("WellaLio.Storage.Indexing.ProformaInvoiceIndex");
                b.HasDiscriminator().HasValue(1);
            });
            modelBuilder.Entity("WellaLio.Storage.Indexing.ProformaInvoiceNontaxableIndex", delegate (Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder b)
            {
                b.HasBaseType("WellaLio.Storage.Indexing.ProformaInvoiceIndex");
                b.HasDiscriminator().HasValue(0);
            });
            // The same entity is configured again after every type is registered, so both ends of
            // the relationship already exist when it is added.
            modelBuilder.Entity("WellaLio.Storage.Indexing.ProformaInvoiceIndex", delegate (Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder b)
            {
                // A required one-to-one link from a proforma to the processed message whose Uuid
                // equals its SealSignature. Restrict blocks deleting a processed message while a
                // proforma still refers to it, and it does not cascade.
                b.HasOne("WellaLio.Storage.Indexing.ProcessedMessageIndex", "ProcessedMessageIndex").WithOne("DerivedProformaInvoiceIndex").HasForeignKey("WellaLio.Storage.Indexing.ProformaInvoiceIndex", "SealSignature")
                    .HasPrincipalKey("WellaLio.Storage.Indexing.ProcessedMessageIndex", "Uuid")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();
            });
        }
    }
}
