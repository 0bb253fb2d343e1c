/*
 * Adds three non-unique indexes to the CashRegisterReceipt table when migrating forward and
 * removes the same three by name when rolling back. Up creates a composite index on PosId,
 * PosOfflineCount and IssueDateTicksUtc, plus single-column indexes on
 * TransactionIdPerCashRegister and on PosId. BuildTargetModel describes the full model as it
 * stands once Up has run, and changes no data itself. Most entity, property, table and index names
 * there come from methods of the Strings class, but the names this migration touches are written
 * inline so they match Up and Down exactly.
 */
using Messages;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace WellaLio.Storage.Indexing.Migrations;

/// <summary>
/// The DbContext attribute ties this migration to DatabaseContext. The Migration id orders it among
/// that context's other migrations, because ids are applied in sorted order.
/// </summary>
[DbContext(typeof(DatabaseContext))]
[Migration("20200720080851_AddRegistrationPerformanceIndexes")]
internal class AddRegistrationPerformanceIndexes : Migration
{
    /// <summary>
    /// None of these indexes calls IsUnique, so rows that already repeat values cannot make the
    /// forward step fail.
    /// </summary>
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Column order matters here. The index can serve lookups on PosId alone, on PosId with
        // PosOfflineCount, or on all three columns, but not a lookup on IssueDateTicksUtc alone.
        migrationBuilder.CreateIndex(
            name: "PosRegistration_PosOfflineCount",
            table: "CashRegisterReceipt",
            columns: new[] { "PosId", "PosOfflineCount", "IssueDateTicksUtc" });

        // This name and the one below must match the HasIndex names in BuildTargetModel and the
        // names in Down. If they differ, the snapshot and the database disagree, and dropping the
        // index fails.
        migrationBuilder.CreateIndex(
            name: "RRCode",
            table: "CashRegisterReceipt",
            column: "TransactionIdPerCashRegister");

        migrationBuilder.CreateIndex(
            name: "DateIssuedPosId",
            table: "CashRegisterReceipt",
            column: "PosId");
    }

    /// <summary>
    /// Down drops the indexes by name only. The three drops do not depend on one another, so their
    /// order is free.
    /// </summary>
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.DropIndex(name: "PosRegistration_PosOfflineCount", table: "CashRegisterReceipt");
        migrationBuilder.DropIndex(name: "RRCode", table: "CashRegisterReceipt");
        migrationBuilder.DropIndex(name: "DateIssuedPosId", table: "CashRegisterReceipt");
    }

    /// <summary>
    /// Each entity block declares its properties, key, indexes and table in that order. The
    /// relationships between entities are declared in separate blocks at the end, once every entity
    /// they refer to exists.
    /// </summary>
    protected override void BuildTargetModel(ModelBuilder modelBuilder)
    {
        modelBuilder.HasAnnotation(Strings.ModelAnnotationName(), Strings.ModelAnnotationValue());

        modelBuilder.Entity(Strings.SequenceEntity(), b =>
        {
            // ValueGeneratedOnAdd lets the database supply Id on insert. The unsigned and long
            // properties all share the integer column type.
            b.Property<int>(Strings.IdProperty()).ValueGeneratedOnAdd().HasColumnType(Strings.IntegerColumnType());
            b.Property<uint>(Strings.NumberProperty()).HasColumnName(Strings.NumberProperty()).HasColumnType(Strings.IntegerColumnType());
            b.Property<uint>(Strings.SecondNumberProperty()).HasColumnName(Strings.SecondNumberProperty()).HasColumnType(Strings.IntegerColumnType());
            b.Property<long>(Strings.LongNumberProperty()).HasColumnName(Strings.LongNumberProperty()).HasColumnType(Strings.IntegerColumnType());
            b.HasKey(Strings.IdProperty());
            // This index has no IsUnique call, so several rows may share the same Number.
            b.HasIndex(Strings.NumberProperty()).HasName(Strings.SequenceNumberIndex());
            b.ToTable(Strings.SequenceTable());
        });

        modelBuilder.Entity(Strings.CodeSequenceEntity(), b =>
        {
            b.Property<int>(Strings.IdProperty()).ValueGeneratedOnAdd().HasColumnType(Strings.IntegerColumnType());
            b.Property<uint>(Strings.NumberProperty()).HasColumnName(Strings.NumberProperty()).HasColumnType(Strings.IntegerColumnType());
            b.Property<uint>(Strings.SecondNumberProperty()).HasColumnName(Strings.SecondNumberProperty()).HasColumnType(Strings.IntegerColumnType());
            // Code is required and capped at 17 characters. The receipt entity below uses the same
            // setting.
            b.Property<string>(Strings.CodeProperty()).IsRequired().HasColumnName(Strings.CodeColumn()).HasColumnType(Strings.TextColumnType()).HasMaxLength(17);
            b.Property<long>(Strings.LongNumberProperty()).HasColumnName(Strings.LongNumberProperty()).HasColumnType(Strings.IntegerColumnType());
            b.HasKey(Strings.IdProperty());
            b.HasIndex(Strings.NumberProperty()).HasName(Strings.CodeSequenceNumberIndex());
            b.ToTable(Strings.CodeSequenceTable());
        });

        modelBuilder.Entity(Strings.SecondCodeSequenceEntity(), b =>
        {
            b.Property<int>(Strings.IdProperty()).ValueGeneratedOnAdd().HasColumnType(Strings.IntegerColumnType());
            b.Property<uint>(Strings.NumberProperty()).HasColumnName(Strings.NumberProperty()).HasColumnType(Strings.IntegerColumnType());
            b.Property<uint>(Strings.SecondNumberProperty()).HasColumnName(Strings.SecondNumberProperty()).HasColumnType(Strings.IntegerColumnType());
            b.Property<string>(Strings.CodeProperty()).IsRequired().HasColumnName(Strings.CodeColumn()).HasColumnType(Strings.TextColumnType()).HasMaxLength(17);
            b.Property<long>(Strings.LongNumberProperty()).HasColumnName(Strings.LongNumberProperty()).HasColumnType(Strings.IntegerColumnType());
            b.HasKey(Strings.IdProperty());
            b.HasIndex(Strings.NumberProperty()).HasName(Strings.SecondCodeSequenceNumberIndex());
            b.ToTable(Strings.SecondCodeSequenceTable());
        });

        // This is the base of a table-per-hierarchy mapping. Both derived entity types further
        // down share CashRegisterReceipt, and the integer discriminator column tells them apart: 0
        // for the PosReceipt entity and 1 for the OtherReceipt entity.
        modelBuilder.Entity(Strings.ReceiptEntity(), b =>
        {
            b.Property<int>(Strings.IdProperty()).ValueGeneratedOnAdd().HasColumnType(Strings.IntegerColumnType());
            b.Property<string>(Strings.CodeProperty()).IsRequired().HasColumnName(Strings.CodeColumn()).HasColumnType(Strings.TextColumnType()).HasMaxLength(17);
            b.Property<string>("TransactionIdPerCashRegister").HasColumnName("TransactionIdPerCashRegister").HasColumnType(Strings.TextColumnType()).HasMaxLength(40);
            b.Property<string>("PosId").HasColumnName("PosId").HasColumnType(Strings.TextColumnType()).HasMaxLength(36);
            b.Property<string>(Strings.ExternalIdProperty()).IsRequired().HasColumnName(Strings.ExternalIdProperty()).HasColumnType(Strings.TextColumnType()).HasMaxLength(36);
            b.Property<int>(Strings.DiscriminatorProperty()).HasColumnType(Strings.IntegerColumnType());
            b.HasKey(Strings.IdProperty()).HasName(Strings.ReceiptPrimaryKey());
            b.HasIndex(Strings.CodeProperty()).HasName(Strings.ReceiptCodeIndex());
            b.HasIndex("TransactionIdPerCashRegister").HasName("RRCode");
            b.HasIndex("PosId").HasName("DateIssuedPosId");
            // ExternalId must be unique because the linked entity's relationship uses it as its
            // principal key.
            b.HasIndex(Strings.ExternalIdProperty()).IsUnique().HasName(Strings.ReceiptExternalIdIndex());
            // Each of these composite unique indexes lets one Code appear many times, but not
            // twice with the same second value. For example, Code A with transaction T1 and then
            // T2 is accepted, while a second A with T1 is rejected.
            b.HasIndex(Strings.CodeProperty(), "TransactionIdPerCashRegister").IsUnique().HasName(Strings.ReceiptCodeTransactionIndex());
            b.HasIndex(Strings.CodeProperty(), "PosId").IsUnique().HasName(Strings.ReceiptCodePosIndex());
            b.ToTable("CashRegisterReceipt");
            b.HasDiscriminator<int>(Strings.DiscriminatorProperty());
        });

        modelBuilder.Entity(Strings.LinkedEntity(), b =>
        {
            b.Property<int>(Strings.IdProperty()).ValueGeneratedOnAdd().HasColumnType(Strings.IntegerColumnType());
            b.Property<uint>(Strings.NumberProperty()).HasColumnName(Strings.NumberProperty()).HasColumnType(Strings.IntegerColumnType());
            b.Property<uint>(Strings.SecondNumberProperty()).HasColumnName(Strings.SecondNumberProperty()).HasColumnType(Strings.IntegerColumnType());
            b.Property<long>(Strings.LongNumberProperty()).HasColumnName(Strings.LongNumberProperty()).HasColumnType(Strings.IntegerColumnType());
            b.Property<string>(Strings.ExternalIdProperty()).IsRequired().HasColumnName(Strings.ExternalIdProperty()).HasColumnType(Strings.TextColumnType()).HasMaxLength(36);
            b.Property<uint>(Strings.LinkNumberProperty()).HasColumnName(Strings.LinkNumberProperty()).HasColumnType(Strings.IntegerColumnType());
            b.Property<string>(Strings.LinkIdProperty()).IsRequired().HasColumnName(Strings.LinkIdProperty()).HasColumnType(Strings.TextColumnType()).HasMaxLength(36);
            b.HasKey(Strings.IdProperty()).HasName(Strings.LinkedPrimaryKey());
            // Number and LinkId are unique on this entity, while LongNumber is not. LinkId must be
            // unique because the dependent entity's one-to-one relationship uses it as its
            // principal key.
            b.HasIndex(Strings.NumberProperty()).IsUnique().HasName(Strings.LinkedNumberIndex());
            b.HasIndex(Strings.LongNumberProperty()).HasName(Strings.LinkedLongNumberIndex());
            b.HasIndex(Strings.LinkIdProperty()).IsUnique().HasName(Strings.LinkedLinkIdIndex());
            // With this pair unique, one receipt's ExternalId can carry LinkNumber 1 and 2, but
            // never LinkNumber 1 twice.
            b.HasIndex(Strings.ExternalIdProperty(), Strings.LinkNumberProperty()).IsUnique().HasName(Strings.LinkedExternalIdNumberIndex());
            b.ToTable(Strings.LinkedSetName());
        });

        modelBuilder.Entity(Strings.DependentEntity(), b =>
        {
            b.Property<int>(Strings.IdProperty()).ValueGeneratedOnAdd().HasColumnType(Strings.IntegerColumnType());
            b.Property<uint>(Strings.NumberProperty()).HasColumnName(Strings.NumberProperty()).HasColumnType(Strings.IntegerColumnType());
            b.Property<uint>(Strings.SecondNumberProperty()).HasColumnName(Strings.SecondNumberProperty()).HasColumnType(Strings.IntegerColumnType());
            b.Property<long>(Strings.LongNumberProperty()).HasColumnName(Strings.LongNumberProperty()).HasColumnType(Strings.IntegerColumnType());
            // The nullable flag is stored in an integer column.
            b.Property<bool?>(Strings.FlagProperty()).HasColumnName(Strings.FlagProperty()).HasColumnType(Strings.IntegerColumnType());
            b.Property<string>(Strings.LinkIdProperty()).IsRequired().HasColumnName(Strings.LinkIdProperty()).HasColumnType(Strings.TextColumnType()).HasMaxLength(36);
            b.HasKey(Strings.IdProperty()).HasName(Strings.DependentPrimaryKey());
            // A unique Number and a unique LinkId mean each linked row can have at most one
            // dependent row.
            b.HasIndex(Strings.NumberProperty()).IsUnique().HasName(Strings.DependentNumberIndex());
            b.HasIndex(Strings.LongNumberProperty()).HasName(Strings.DependentLongNumberIndex());
            b.HasIndex(Strings.LinkIdProperty()).IsUnique().HasName(Strings.DependentLinkIdIndex());
            b.HasIndex(Strings.LinkIdProperty(), Strings.FlagProperty()).IsUnique().HasName(Strings.DependentLinkIdFlagIndex());
            b.ToTable(Strings.DependentTable());
        });

        modelBuilder.Entity(Strings.NumberEntity(), b =>
        {
            b.Property<int>(Strings.IdProperty()).ValueGeneratedOnAdd().HasColumnType(Strings.IntegerColumnType());
            b.Property<uint>(Strings.NumberProperty()).HasColumnName(Strings.NumberProperty()).HasColumnType(Strings.IntegerColumnType());
            b.Property<uint>(Strings.SecondNumberProperty()).HasColumnName(Strings.SecondNumberProperty()).HasColumnType(Strings.IntegerColumnType());
            b.HasKey(Strings.IdProperty());
            b.HasIndex(Strings.NumberProperty()).HasName(Strings.NumberEntityNumberIndex());
            b.ToTable(Strings.NumberTable());
        });

        modelBuilder.Entity(Strings.OtherReceiptEntity(), b =>
        {
            // OtherReceipt adds no columns of its own. Its rows take every column from the base
            // and are stored with discriminator 1.
            b.HasBaseType(Strings.ReceiptEntity());
            b.HasDiscriminator().HasValue(1);
        });

        modelBuilder.Entity(Strings.PosReceiptEntity(), b =>
        {
            b.HasBaseType(Strings.ReceiptEntity());
            // These properties belong only to the PosReceipt entity. They occupy columns of the
            // shared table.
            b.Property<uint>("PosId").HasColumnName("PosId").HasColumnType(Strings.IntegerColumnType());
            b.Property<byte>("PosOfflineCount").HasColumnName("PosOfflineCount").HasColumnType(Strings.IntegerColumnType());
            b.Property<ushort>("IssueDateTicksUtc").HasColumnName("IssueDateTicksUtc").HasColumnType(Strings.IntegerColumnType());
            // This is the snapshot form of the composite index that Up creates. Its column list
            // and order must stay the same as in Up.
            b.HasIndex("PosId", "PosOfflineCount", "IssueDateTicksUtc").HasName("PosRegistration_PosOfflineCount");
            // A receipt is rejected only when all four values repeat together. Two rows with the
            // same Code, PosId and IssueDateTicksUtc but PosOfflineCount values 0 and 1 are both
            // accepted.
            b.HasIndex(Strings.CodeProperty(), "IssueDateTicksUtc", "PosOfflineCount", "PosId").IsUnique().HasName(Strings.ReceiptPosRegistrationIndex());
            b.HasDiscriminator().HasValue(0);
        });

        // Every linked row needs a receipt whose ExternalId equals its own. With Restrict,
        // deleting a receipt does not remove its linked rows, so those rows must be deleted first.
        modelBuilder.Entity(Strings.LinkedEntity(), b =>
        {
            b.HasOne(Strings.ReceiptEntity(), Strings.ReceiptNavigation())
                .WithMany(Strings.LinkedSetName())
                .HasForeignKey(Strings.ExternalIdProperty())
                .HasPrincipalKey(Strings.ExternalIdProperty())
                .OnDelete(DeleteBehavior.Restrict)
                .IsRequired();
        });

        // This is a required one-to-one relationship. A dependent row's LinkId must match the
        // LinkId of an existing linked row, and Restrict likewise stops deletes from cascading
        // from the linked row to the dependent.
        modelBuilder.Entity(Strings.DependentEntity(), b =>
        {
            b.HasOne(Strings.LinkedEntity(), Strings.LinkedNavigation())
                .WithOne(Strings.DependentNavigation())
                .HasForeignKey(Strings.DependentEntity(), Strings.LinkIdProperty())
                .HasPrincipalKey(Strings.LinkedEntity(), Strings.LinkIdProperty())
                .OnDelete(DeleteBehavior.Restrict)
                .IsRequired();
        });
    }
}
