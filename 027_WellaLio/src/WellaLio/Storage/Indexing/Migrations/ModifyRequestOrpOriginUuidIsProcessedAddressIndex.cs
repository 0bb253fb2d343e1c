/*
 * Upgrades the database schema in two steps: it drops one named index from the RequestsIF table,
 * then creates a unique expression index on the Requests table over three values read from the
 * JSON stored in its Payload column. Up queues both operations on the migration builder, and they
 * run in that order when the migration is applied. Down refuses to run, so the migration tooling
 * cannot revert past this point. BuildTargetModel does not touch the database; it describes every
 * entity, column, index, inheritance hierarchy and relationship as they stand once this migration
 * has run.
 */
using System;
using WellaLio.Storage;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace WellaLio.Storage.Indexing.Migrations
{
    /// <summary>
    /// The DbContext attribute binds this migration to DatabaseContext. The Migration attribute
    /// supplies the identifier that EF Core records in its history table and sorts by to decide the
    /// order in which migrations are applied.
    /// </summary>
    [DbContext(typeof(DatabaseContext))]
    [Migration("20200925090957_ModifyRequestOrpOriginUuidIsProcessedAddressIndex")]
    internal class ModifyRequestOrpOriginUuidIsProcessedAddressIndex : Migration
    {
        /// <summary>
        /// Operations are only recorded on the builder here and run later, in the order they were
        /// added: first the drop, then the raw SQL.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Throws before any operation is queued, so a null builder never leaves a partly built
            // migration.
            if (migrationBuilder == null) throw new ArgumentNullException(nameof(migrationBuilder));
            // The name must match an index that already exists on RequestsIF exactly, because the
            // drop is issued by name alone.
            migrationBuilder.DropIndex(
                name: "IDX_Header_IsProcessed_DeviceID_Enrolled_DocumentType_Total_EntityID",
                table: "RequestsIF");

            // Raw SQL is used because the index keys are JSON_EXTRACT expressions, not mapped
            // columns, and HasIndex cannot express them. Two Requests rows whose Payload has the
            // same Header.OrpOrigin, Header.IsProcessed and Header.OrpAddress values are rejected
            // on insert or update. For example, a second row with the values "a", true and "b"
            // fails. If existing rows already share a triple, this statement fails and the
            // migration stops. A path missing from the JSON yields NULL, and SQL unique indexes
            // treat NULLs as distinct, so such rows do not collide.
            migrationBuilder.Sql(
                @"
                    CREATE UNIQUE INDEX
                        IDX_Payload_IsProcessed_Address
                    ON Requests
                    (
                        JSON_EXTRACT(Payload, '$.Header.OrpOrigin'),
                        JSON_EXTRACT(Payload, '$.Header.IsProcessed'),
                        JSON_EXTRACT(Payload, '$.Header.OrpAddress')
                    );
                ");
        }

        /// <summary>
        /// Any attempt to migrate the database back below this migration stops here with
        /// NotSupportedException, so a rollback has to be handled outside the migration tooling.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This is a model description, not SQL. Changing it alters what EF Core believes the
        /// schema to be, but not the schema itself.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.5");

            // Each Entity block names the CLR type by string, maps it to a table, sets the key and
            // declares the indexes.
            modelBuilder.Entity("WellaLio.Storage.RequestMetadataRow", b =>
                {
                    // ValueGeneratedOnAdd lets the database assign the ID on insert, so new rows
                    // are saved without one.
                    b.Property<int>("ID")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<uint>("CreatedUnixTime")
                        .HasColumnType("INTEGER")
                        .HasColumnName("CreatedUnixTime");

                    b.Property<uint>("ModifiedUnixTime")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ModifiedUnixTime");

                    b.Property<long>("RequestID")
                        .HasColumnType("INTEGER")
                        .HasColumnName("RequestID");

                    b.HasKey("ID");

                    // This CreatedUnixTime index is not unique, so metadata rows may share a
                    // creation time. The RequestsIF and RequestsPayment indexes on the same column
                    // are unique.
                    b.HasIndex("CreatedUnixTime")
                        .HasName("IDX_CreatedUnixTime");

                    b.ToTable("RequestsMetadata");
                });

            modelBuilder.Entity("WellaLio.Storage.RequestReferenceRow", b =>
                {
                    b.Property<int>("ID")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<uint>("CreatedUnixTime")
                        .HasColumnType("INTEGER")
                        .HasColumnName("CreatedUnixTime");

                    b.Property<uint>("ModifiedUnixTime")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ModifiedUnixTime");

                    // The DeviceID property is stored in a column named Payload, limited to 17
                    // characters. Raw SQL must use the column name, not the property name.
                    b.Property<string>("DeviceID")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasColumnName("Payload")
                        .HasMaxLength(17);

                    b.Property<long>("RequestID")
                        .HasColumnType("INTEGER")
                        .HasColumnName("RequestID");

                    b.HasKey("ID");

                    b.HasIndex("CreatedUnixTime")
                        .HasName("IDX_CreatedUnixTime");

                    b.ToTable("RequestsReference");
                });

            modelBuilder.Entity("WellaLio.Storage.RequestRow", b =>
                {
                    b.Property<int>("ID")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<uint>("CreatedUnixTime")
                        .HasColumnType("INTEGER")
                        .HasColumnName("CreatedUnixTime");

                    b.Property<uint>("ModifiedUnixTime")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ModifiedUnixTime");

                    // This Payload column on the Requests table is the one the JSON_EXTRACT index
                    // in Up reads from. In the model it is the DeviceID property.
                    b.Property<string>("DeviceID")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasColumnName("Payload")
                        .HasMaxLength(17);

                    b.Property<long>("RequestID")
                        .HasColumnType("INTEGER")
                        .HasColumnName("RequestID");

                    b.HasKey("ID");

                    b.HasIndex("CreatedUnixTime")
                        .HasName("IDX_CreatedUnixTime");

                    b.ToTable("Requests");
                });

            // RequestRowIF is the base of a table-per-hierarchy mapping. It and its subtypes
            // RequestRowIFExpense and RequestRowIFReceipt share the RequestsIF table, and the
            // DocumentType column tells them apart.
            modelBuilder.Entity("WellaLio.Storage.RequestRowIF", b =>
                {
                    b.Property<int>("ID")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<uint>("CreatedUnixTime")
                        .HasColumnType("INTEGER")
                        .HasColumnName("CreatedUnixTime");

                    b.Property<uint>("ModifiedUnixTime")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ModifiedUnixTime");

                    b.Property<string>("DeviceID")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasColumnName("Payload")
                        .HasMaxLength(17);

                    b.Property<long>("RequestID")
                        .HasColumnType("INTEGER")
                        .HasColumnName("RequestID");

                    b.Property<string>("EntityID")
                        .HasColumnType("TEXT")
                        .HasColumnName("EntityID")
                        .HasMaxLength(40);

                    b.Property<string>("OrpOrigin")
                        .HasColumnType("TEXT")
                        .HasColumnName("OrpOrigin")
                        .HasMaxLength(36);

                    // IsProcessed is a nullable bool stored as INTEGER. Unlike the payment
                    // entity's IsProcessed, it may be NULL.
                    b.Property<bool?>("IsProcessed")
                        .HasColumnType("INTEGER")
                        .HasColumnName("IsProcessed");

                    b.Property<string>("OrpAddress")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasColumnName("OrpAddress")
                        .HasMaxLength(36);

                    b.Property<uint>("Total")
                        .HasColumnType("INTEGER")
                        .HasColumnName("Total");

                    b.Property<int>("DocumentType")
                        .HasColumnType("INTEGER")
                        .HasColumnName("DocumentType");

                    b.Property<string>("Uuid")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasColumnName("Uuid")
                        .HasMaxLength(36);

                    b.HasKey("ID")
                        .HasName("PK_Header");

                    // This index is unique, so two RequestsIF rows with the same CreatedUnixTime
                    // value are rejected.
                    b.HasIndex("CreatedUnixTime")
                        .IsUnique()
                        .HasName("IDX_Header_CreatedUnixTime");

                    b.HasIndex("Uuid")
                        .IsUnique()
                        .HasName("IDX_Header_Uuid");

                    // Uniqueness is on the pair, so one OrpAddress may repeat as long as each copy
                    // has a different Total.
                    b.HasIndex("OrpAddress", "Total")
                        .IsUnique()
                        .HasName("IDX_Header_OrpAddress");

                    // EntityID is optional. Rows whose EntityID is NULL do not conflict with each
                    // other under this unique index.
                    b.HasIndex("DeviceID", "EntityID", "Total")
                        .IsUnique()
                        .HasName("IDX_Header_DeviceID_EntityID_ID");

                    b.HasIndex("DeviceID", "OrpOrigin", "Total")
                        .IsUnique()
                        .HasName("IDX_Header_DeviceID_OrpOrigin_ID");

                    b.HasIndex("DeviceID", "DocumentType", "CreatedUnixTime")
                        .IsUnique()
                        .HasName("IDX_Header_DeviceID_DocumentType_Uuid");

                    b.ToTable("RequestsIF");

                    // DocumentType is the discriminator: 1 marks an expense row and 0 a receipt
                    // row, as set in the subtype blocks below.
                    b.HasDiscriminator<int>("DocumentType");
                });

            // RequestRowPayment is the base of a second hierarchy stored in RequestsPayment. Its
            // rows link to a RequestRowIF through RequestUuid.
            modelBuilder.Entity("WellaLio.Storage.RequestRowPayment", b =>
                {
                    b.Property<int>("ID")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<uint>("CreatedUnixTime")
                        .HasColumnType("INTEGER")
                        .HasColumnName("CreatedUnixTime");

                    b.Property<uint>("ModifiedUnixTime")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ModifiedUnixTime");

                    b.Property<string>("DeviceID")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasColumnName("Payload")
                        .HasMaxLength(17);

                    b.Property<long>("RequestID")
                        .HasColumnType("INTEGER")
                        .HasColumnName("RequestID");

                    b.Property<bool>("IsProcessed")
                        .HasColumnType("INTEGER")
                        .HasColumnName("IsProcessed");

                    // RequestUuid is required and serves as the foreign key to RequestRowIF.Uuid,
                    // set up at the end of this method.
                    b.Property<string>("RequestUuid")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasColumnName("RequestUuid")
                        .HasMaxLength(36);

                    b.Property<int>("DocumentType")
                        .HasColumnType("INTEGER")
                        .HasColumnName("DocumentType");

                    b.HasKey("ID")
                        .HasName("PK_Payment");

                    b.HasIndex("CreatedUnixTime")
                        .IsUnique()
                        .HasName("IDX_Payment_CreatedUnixTime");

                    // A unique index on the foreign key limits each request to at most one payment
                    // row, which is what makes the relationship one-to-one.
                    b.HasIndex("RequestUuid")
                        .IsUnique()
                        .HasName("IDX_Payment_RequestUuid");

                    b.HasIndex("DeviceID", "DocumentType", "CreatedUnixTime")
                        .IsUnique()
                        .HasName("IDX_Payment_DeviceID_DocumentType_CreatedUnixTime");

                    b.ToTable("RequestsPayment");

                    b.HasDiscriminator<int>("DocumentType");
                });

            // RequestStateRow holds only an identity and two timestamps.
            modelBuilder.Entity("WellaLio.Storage.RequestStateRow", b =>
                {
                    b.Property<int>("ID")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<uint>("CreatedUnixTime")
                        .HasColumnType("INTEGER")
                        .HasColumnName("CreatedUnixTime");

                    b.Property<uint>("ModifiedUnixTime")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ModifiedUnixTime");

                    b.HasKey("ID");

                    b.HasIndex("CreatedUnixTime")
                        .HasName("IDX_RequestsState_CreatedUnixTime");

                    b.ToTable("RequestsState");
                });

            // The expense subtype adds no columns and is identified only by DocumentType 1 in the
            // shared RequestsIF table.
            modelBuilder.Entity("WellaLio.Storage.RequestRowIFExpense", b =>
                {
                    b.HasBaseType("WellaLio.Storage.RequestRowIF");

                    b.HasDiscriminator().HasValue(1);
                });

            // The receipt subtype adds FormatedNumberNOld, Fs and Ks. Under table-per-hierarchy
            // these become columns of RequestsIF itself, and rows of other subtypes do not use
            // them.
            modelBuilder.Entity("WellaLio.Storage.RequestRowIFReceipt", b =>
                {
                    b.HasBaseType("WellaLio.Storage.RequestRowIF");

                    b.Property<uint>("FormatedNumberNOld")
                        .HasColumnType("INTEGER")
                        .HasColumnName("FormatedNumberNOld");

                    b.Property<byte>("Fs")
                        .HasColumnType("INTEGER")
                        .HasColumnName("Fs");

                    b.Property<ushort>("Ks")
                        .HasColumnType("INTEGER")
                        .HasColumnName("Ks");

                    // Indexes declared on a subtype still apply to the whole shared table. For
                    // example, two rows with OrpAddress "X" and IsProcessed true collide, while
                    // rows with IsProcessed NULL do not.
                    b.HasIndex("OrpAddress", "IsProcessed")
                        .IsUnique()
                        .HasName("IDX_Header_DeviceID_IsProcessed");

                    b.HasIndex("DeviceID", "OrpAddress", "IsProcessed", "Total", "CreatedUnixTime")
                        .IsUnique()
                        .HasName("IDX_Header_DocumentType_OrpOriginID");

                    b.HasIndex("DeviceID", "FormatedNumberNOld", "Fs", "Ks", "Total")
                        .IsUnique()
                        .HasName("IDX_Header_FsKsFormatedNumberNOld");

                    b.HasDiscriminator().HasValue(0);
                });

            // Discriminator values 0 and 1 repeat here without clashing with the RequestsIF
            // hierarchy, because the two hierarchies live in separate tables.
            modelBuilder.Entity("WellaLio.Storage.RequestRowIFRestaurantPayment", b =>
                {
                    b.HasBaseType("WellaLio.Storage.RequestRowPayment");

                    b.HasDiscriminator().HasValue(1);
                });

            modelBuilder.Entity("WellaLio.Storage.RequestRowPaymentReceipt", b =>
                {
                    b.HasBaseType("WellaLio.Storage.RequestRowPayment");

                    b.HasDiscriminator().HasValue(0);
                });

            // A second block for the same entity adds to its configuration. This one sets up a
            // one-to-one link in which RequestRowPayment.RequestUuid points at the alternate key
            // RequestRowIF.Uuid. Restrict means deleting a RequestsIF row that still has a payment
            // fails rather than cascading. IsRequired means every payment must reference an
            // existing Uuid.
            modelBuilder.Entity("WellaLio.Storage.RequestRowPayment", b =>
                {
                    b.HasOne("WellaLio.Storage.RequestRowIF", "Request")
                        .WithOne("RequestIFExpense")
                        .HasForeignKey("WellaLio.Storage.RequestRowPayment", "RequestUuid")
                        .HasPrincipalKey("WellaLio.Storage.RequestRowIF", "Uuid")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();
                });
#pragma warning restore 612, 618
        }
    }
}
