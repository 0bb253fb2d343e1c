/*
 * Defines the database schema for DatabaseContext as an Entity Framework Core migration: seven
 * tables with auto-numbered integer keys, unique constraints, foreign keys and indexes. Up builds
 * the tables in dependency order, so the fourth table exists before the sixth references it and
 * the sixth exists before the seventh references it. Down drops them with dependents first.
 * BuildTargetModel describes the same schema as an entity model, including a discriminated type
 * hierarchy stored in the fourth table, and has to stay consistent with what Up creates. Every
 * table, column, key and index name comes from a Strings helper, so renaming means changing those
 * helpers, not literals here.
 */
using System;
using Messages;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace WellaLio.Storage.Indexing.Migrations
{
    /// <summary>
    /// Binds the migration to DatabaseContext. The id in the Migration attribute decides where it
    /// sorts among that context's migrations and is what gets recorded once it has been applied.
    /// </summary>
    [DbContext(typeof(DatabaseContext))]
    [Migration("20200629124231_InitialCreate")]
    internal class InitialCreate : Migration
    {
        /// <summary>
        /// Runs the schema creation against the builder; the operations are queued and executed in
        /// the order they are added here.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Rejects a null builder before any operation is queued, so a failure here leaves
            // nothing half-built.
            if (migrationBuilder == null)
            {
                throw new ArgumentNullException(Strings.MigrationBuilderParameterName());
            }

            // First table: an identity key plus two unsigned ints and a 64-bit value. All columns
            // are required, and nothing references the table or is referenced by it.
            migrationBuilder.CreateTable(
                name: Strings.FirstTable(),
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation(Strings.KeyGenerationAnnotation(), true),
                    FirstUInt = table.Column<uint>(name: Strings.FirstUIntColumn(), nullable: false),
                    SecondUInt = table.Column<uint>(name: Strings.SecondUIntColumn(), nullable: false),
                    Int64Value = table.Column<long>(name: Strings.Int64Column(), nullable: false)
                },
                constraints: table =>
                {
                    // Only the key column is constrained; the data columns carry no index or
                    // uniqueness, so duplicate value rows are allowed.
                    table.PrimaryKey(
                        name: Strings.FirstTablePrimaryKey(),
                        x => x.Id);
                });

            // Second table: same numeric columns as the first plus a required string capped at 17
            // characters, with no links to other tables.
            migrationBuilder.CreateTable(
                name: Strings.SecondTable(),
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation(Strings.KeyGenerationAnnotation(), true),
                    FirstUInt = table.Column<uint>(name: Strings.FirstUIntColumn(), nullable: false),
                    SecondUInt = table.Column<uint>(name: Strings.SecondUIntColumn(), nullable: false),
                    Int64Value = table.Column<long>(name: Strings.Int64Column(), nullable: false),
                    ShortString = table.Column<string>(maxLength: 17, name: Strings.ShortStringColumn(), nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey(
                        name: Strings.SecondTablePrimaryKey(),
                        x => x.Id);
                });

            // Third table repeats the second table's shape exactly; the two differ only in their
            // table and key names.
            migrationBuilder.CreateTable(
                name: Strings.ThirdTable(),
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation(Strings.KeyGenerationAnnotation(), true),
                    FirstUInt = table.Column<uint>(name: Strings.FirstUIntColumn(), nullable: false),
                    SecondUInt = table.Column<uint>(name: Strings.SecondUIntColumn(), nullable: false),
                    Int64Value = table.Column<long>(name: Strings.Int64Column(), nullable: false),
                    ShortString = table.Column<string>(maxLength: 17, name: Strings.ShortStringColumn(), nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey(
                        name: Strings.ThirdTablePrimaryKey(),
                        x => x.Id);
                });

            // Fourth table stores a whole type hierarchy in one table. The integer discriminator
            // says which subtype a row holds, and the nullable columns below are ones a row of
            // another subtype leaves empty.
            migrationBuilder.CreateTable(
                name: Strings.FourthTable(),
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation(Strings.KeyGenerationAnnotation(), true),
                    Discriminator = table.Column<int>(name: Strings.DiscriminatorColumn(), nullable: false),
                    ShortString = table.Column<string>(maxLength: 17, name: Strings.ShortStringColumn(), nullable: false),
                    OriginUUID = table.Column<string>(maxLength: 36, nullable: false),
                    OptionalUuid = table.Column<string>(maxLength: 36, name: Strings.OptionalUuidColumn(), nullable: true),
                    LongString = table.Column<string>(maxLength: 40, name: Strings.LongStringColumn(), nullable: true),
                    DerivedUInt = table.Column<uint>(name: Strings.DerivedUIntColumn(), nullable: true),
                    ByteValue = table.Column<byte>(name: Strings.ByteColumn(), nullable: true),
                    UShortValue = table.Column<ushort>(name: Strings.UShortColumn(), nullable: true)
                },
                constraints: table =>
                {
                    // Id stays the primary key, while OriginUUID is declared unique separately
                    // below.
                    table.PrimaryKey(
                        name: Strings.FourthTablePrimaryKey(),
                        x => x.Id);

                    // Making OriginUUID an alternate key is what allows the sixth table's foreign
                    // key to point at this column rather than at Id. Dropping the constraint would
                    // break that foreign key.
                    table.UniqueConstraint(
                        name: Strings.FourthTableOriginUuidKey(),
                        x => x.OriginUUID);
                });

            // Fifth table: an identity key and two required unsigned ints, with no relationships.
            migrationBuilder.CreateTable(
                name: Strings.FifthTable(),
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation(Strings.KeyGenerationAnnotation(), true),
                    FirstUInt = table.Column<uint>(name: Strings.FirstUIntColumn(), nullable: false),
                    SecondUInt = table.Column<uint>(name: Strings.SecondUIntColumn(), nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey(
                        name: Strings.FifthTablePrimaryKey(),
                        x => x.Id);
                });

            // Sixth table carries two string identifiers: OriginUUID points at a fourth-table row,
            // and UUID identifies this row to the seventh table.
            migrationBuilder.CreateTable(
                name: Strings.SixthTable(),
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation(Strings.KeyGenerationAnnotation(), true),
                    FirstUInt = table.Column<uint>(name: Strings.FirstUIntColumn(), nullable: false),
                    SecondUInt = table.Column<uint>(name: Strings.SecondUIntColumn(), nullable: false),
                    Int64Value = table.Column<long>(name: Strings.Int64Column(), nullable: false),
                    OriginUUID = table.Column<string>(maxLength: 36, nullable: false),
                    ThirdUInt = table.Column<uint>(name: Strings.ThirdUIntColumn(), nullable: false),
                    UUID = table.Column<string>(maxLength: 36, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey(
                        name: Strings.SixthTablePrimaryKey(),
                        x => x.Id);

                    // UUID must be unique here because the seventh table's foreign key targets it
                    // as a principal key.
                    table.UniqueConstraint(
                        name: Strings.SixthTableUuidKey(),
                        x => x.UUID);

                    // Each sixth row must name an existing fourth-table OriginUUID. Deleting that
                    // fourth row cascades and deletes all sixth rows that reference it, which is
                    // why this table is created after the fourth.
                    table.ForeignKey(
                        name: Strings.SixthTableForeignKey(),
                        column: x => x.OriginUUID,
                        principalTable: Strings.FourthTable(),
                        principalColumn: Strings.OriginUuidColumn(),
                        onDelete: ReferentialAction.Cascade);
                });

            // Seventh table hangs off the sixth table by UUID and adds an optional boolean, the
            // only nullable column here.
            migrationBuilder.CreateTable(
                name: Strings.SeventhTable(),
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation(Strings.KeyGenerationAnnotation(), true),
                    FirstUInt = table.Column<uint>(name: Strings.FirstUIntColumn(), nullable: false),
                    SecondUInt = table.Column<uint>(name: Strings.SecondUIntColumn(), nullable: false),
                    Int64Value = table.Column<long>(name: Strings.Int64Column(), nullable: false),
                    UUID = table.Column<string>(maxLength: 36, nullable: false),
                    NullableBool = table.Column<bool>(name: Strings.NullableBoolColumn(), nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey(
                        name: Strings.SeventhTablePrimaryKey(),
                        x => x.Id);

                    // Restrict blocks deleting a sixth row while a seventh row still references
                    // its UUID. A cascade delete from the fourth table therefore also fails if any
                    // affected sixth row still has a seventh row.
                    table.ForeignKey(
                        name: Strings.SeventhTableForeignKey(),
                        column: x => x.UUID,
                        principalTable: Strings.SixthTable(),
                        principalColumn: Strings.UuidColumn(),
                        onDelete: ReferentialAction.Restrict);
                });

            // The subtype-only columns are indexed on the shared fourth table, since all subtypes
            // live there. The index makes the combination of short string, ushort, byte and
            // derived uint unique. Whether rows with NULLs in those columns count as duplicates
            // depends on the database engine.
            migrationBuilder.CreateIndex(
                name: Strings.FourthTableCompositeIndex(),
                table: Strings.FourthTable(),
                columns: new[] { Strings.ShortStringColumn(), Strings.UShortColumn(), Strings.ByteColumn(), Strings.DerivedUIntColumn() },
                unique: true);

            // Non-unique, so many fourth-table rows may share one short string; the composite
            // indexes below also begin with this column.
            migrationBuilder.CreateIndex(
                name: Strings.FourthTableShortStringIndex(),
                table: Strings.FourthTable(),
                column: Strings.ShortStringColumn());

            // Within one short string, each long string may occur only once; for example two rows
            // with the same short string and the same long string are rejected.
            migrationBuilder.CreateIndex(
                name: Strings.FourthTableShortStringLongStringIndex(),
                table: Strings.FourthTable(),
                columns: new[] { Strings.ShortStringColumn(), Strings.LongStringColumn() },
                unique: true);

            // Pairs the short string with the optional UUID under the same uniqueness rule as the
            // long-string index above.
            migrationBuilder.CreateIndex(
                name: Strings.FourthTableShortStringOptionalUuidIndex(),
                table: Strings.FourthTable(),
                columns: new[] { Strings.ShortStringColumn(), Strings.OptionalUuidColumn() },
                unique: true);

            // No two sixth-table rows may share a FirstUInt value.
            migrationBuilder.CreateIndex(
                name: Strings.SixthTableFirstUIntIndex(),
                table: Strings.SixthTable(),
                column: Strings.FirstUIntColumn(),
                unique: true);

            // The 64-bit column is indexed but not unique, so repeated values are permitted.
            migrationBuilder.CreateIndex(
                name: Strings.SixthTableInt64Index(),
                table: Strings.SixthTable(),
                column: Strings.Int64Column());

            // Adds a unique index on UUID alongside the unique constraint declared with the table.
            migrationBuilder.CreateIndex(
                name: Strings.SixthTableUuidIndex(),
                table: Strings.SixthTable(),
                column: Strings.UuidColumn(),
                unique: true);

            // Within one origin, each ThirdUInt may appear once: two rows with the same OriginUUID
            // and ThirdUInt are rejected, while the same ThirdUInt under different origins is
            // fine.
            migrationBuilder.CreateIndex(
                name: Strings.SixthTableOriginUuidThirdUIntIndex(),
                table: Strings.SixthTable(),
                columns: new[] { Strings.OriginUuidColumn(), Strings.ThirdUIntColumn() },
                unique: true);

            // Mirrors the sixth table's index set: FirstUInt is unique in the seventh table as
            // well.
            migrationBuilder.CreateIndex(
                name: Strings.SeventhTableFirstUIntIndex(),
                table: Strings.SeventhTable(),
                column: Strings.FirstUIntColumn(),
                unique: true);

            migrationBuilder.CreateIndex(
                name: Strings.SeventhTableInt64Index(),
                table: Strings.SeventhTable(),
                column: Strings.Int64Column());

            // Uniqueness on the foreign key column means a sixth row can be referenced by at most
            // one seventh row, matching the one-to-one relationship in the model below.
            migrationBuilder.CreateIndex(
                name: Strings.SeventhTableUuidIndex(),
                table: Strings.SeventhTable(),
                column: Strings.UuidColumn(),
                unique: true);
        }

        /// <summary>
        /// Reverses Up by dropping all seven tables; indexes and constraints go with their tables.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Same null guard as Up, placed before any drop is queued.
            if (migrationBuilder == null)
            {
                throw new ArgumentNullException(Strings.MigrationBuilderParameterName());
            }

            // The first three tables have no relationships, so their position in the drop sequence
            // does not matter.
            migrationBuilder.DropTable(
                name: Strings.FirstTable());

            migrationBuilder.DropTable(
                name: Strings.SecondTable());

            migrationBuilder.DropTable(
                name: Strings.ThirdTable());

            // The seventh table goes before the sixth because its restricting foreign key
            // references the sixth table's UUID.
            migrationBuilder.DropTable(
                name: Strings.SeventhTable());

            migrationBuilder.DropTable(
                name: Strings.FifthTable());

            // The sixth table is dropped only after its dependent seventh table is gone, and
            // before the fourth table it references.
            migrationBuilder.DropTable(
                name: Strings.SixthTable());

            // Last to go, since the sixth table's foreign key pointed at its OriginUUID.
            migrationBuilder.DropTable(
                name: Strings.FourthTable());
        }

        /// <summary>
        /// Builds the entity model as it stands after this migration, with the same names, types,
        /// lengths, keys and indexes that Up created; edits to one side need matching edits to the
        /// other.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Records the tooling version annotation on the model, with the value taken from the
            // Strings helper.
            modelBuilder.HasAnnotation(Strings.ProductVersionAnnotation(), Strings.ProductVersion());

            modelBuilder.Entity(Strings.FirstEntity(), b =>
            {
                // ValueGeneratedOnAdd matches the key-generation annotation in Up, so the database
                // assigns Id when a row is inserted.
                b.Property<int>(Strings.IdProperty())
                 .ValueGeneratedOnAdd()
                 .HasColumnType(Strings.IntegerColumnType());

                b.Property<uint>(Strings.FirstUIntColumn())
                 .HasColumnName(Strings.FirstUIntColumn())
                 .HasColumnType(Strings.IntegerColumnType());

                b.Property<uint>(Strings.SecondUIntColumn())
                 .HasColumnName(Strings.SecondUIntColumn())
                 .HasColumnType(Strings.IntegerColumnType());

                b.Property<long>(Strings.Int64Column())
                 .HasColumnName(Strings.Int64Column())
                 .HasColumnType(Strings.IntegerColumnType());

                b.HasKey(Strings.IdProperty());

                b.ToTable(Strings.FirstTable());
            });

            modelBuilder.Entity(Strings.SecondEntity(), b =>
            {
                b.Property<int>(Strings.IdProperty())
                 .ValueGeneratedOnAdd()
                 .HasColumnType(Strings.IntegerColumnType());

                b.Property<uint>(Strings.FirstUIntColumn())
                 .HasColumnName(Strings.FirstUIntColumn())
                 .HasColumnType(Strings.IntegerColumnType());

                b.Property<uint>(Strings.SecondUIntColumn())
                 .HasColumnName(Strings.SecondUIntColumn())
                 .HasColumnType(Strings.IntegerColumnType());

                // Required and capped at 17 characters, matching the non-nullable, maxLength 17
                // column created in Up.
                b.Property<string>(Strings.ShortStringProperty())
                 .IsRequired(true)
                 .HasColumnName(Strings.ShortStringColumn())
                 .HasColumnType(Strings.TextColumnType())
                 .HasMaxLength(17);

                b.Property<long>(Strings.Int64Column())
                 .HasColumnName(Strings.Int64Column())
                 .HasColumnType(Strings.IntegerColumnType());

                b.HasKey(Strings.IdProperty());

                b.ToTable(Strings.SecondTable());
            });

            modelBuilder.Entity(Strings.ThirdEntity(), b =>
            {
                b.Property<int>(Strings.IdProperty())
                 .ValueGeneratedOnAdd()
                 .HasColumnType(Strings.IntegerColumnType());

                b.Property<uint>(Strings.FirstUIntColumn())
                 .HasColumnName(Strings.FirstUIntColumn())
                 .HasColumnType(Strings.IntegerColumnType());

                b.Property<uint>(Strings.SecondUIntColumn())
                 .HasColumnName(Strings.SecondUIntColumn())
                 .HasColumnType(Strings.IntegerColumnType());

                b.Property<string>(Strings.ShortStringProperty())
                 .IsRequired(true)
                 .HasColumnName(Strings.ShortStringColumn())
                 .HasColumnType(Strings.TextColumnType())
                 .HasMaxLength(17);

                b.Property<long>(Strings.Int64Column())
                 .HasColumnName(Strings.Int64Column())
                 .HasColumnType(Strings.IntegerColumnType());

                b.HasKey(Strings.IdProperty());

                b.ToTable(Strings.ThirdTable());
            });

            // Base entity of the hierarchy stored in the fourth table; the two subtypes further
            // down add their own properties and discriminator values.
            modelBuilder.Entity(Strings.FourthEntity(), b =>
            {
                b.Property<int>(Strings.IdProperty())
                 .ValueGeneratedOnAdd()
                 .HasColumnType(Strings.IntegerColumnType());

                b.Property<string>(Strings.ShortStringProperty())
                 .IsRequired(true)
                 .HasColumnName(Strings.ShortStringColumn())
                 .HasColumnType(Strings.TextColumnType())
                 .HasMaxLength(17);

                // Long string and optional UUID are not marked required, which matches their
                // nullable columns in Up.
                b.Property<string>(Strings.LongStringColumn())
                 .HasColumnName(Strings.LongStringColumn())
                 .HasColumnType(Strings.TextColumnType())
                 .HasMaxLength(40);

                b.Property<string>(Strings.OptionalUuidColumn())
                 .HasColumnName(Strings.OptionalUuidColumn())
                 .HasColumnType(Strings.TextColumnType())
                 .HasMaxLength(36);

                b.Property<string>(Strings.OriginUuidColumn())
                 .IsRequired(true)
                 .HasColumnName(Strings.OriginUuidColumn())
                 .HasColumnType(Strings.TextColumnType())
                 .HasMaxLength(36);

                // Discriminator property that HasDiscriminator below uses to tell subtypes apart.
                b.Property<int>(Strings.DiscriminatorColumn())
                 .HasColumnType(Strings.IntegerColumnType());

                // Key and indexes are named explicitly so they match the constraint and index
                // names created in Up.
                b.HasKey(Strings.IdProperty()).HasName(Strings.FourthTablePrimaryKey());
                b.HasIndex(Strings.ShortStringProperty()).HasName(Strings.FourthTableShortStringIndex());
                b.HasIndex(Strings.ShortStringProperty(), Strings.LongStringColumn()).IsUnique(true).HasName(Strings.FourthTableShortStringLongStringIndex());
                b.HasIndex(Strings.ShortStringProperty(), Strings.OptionalUuidColumn()).IsUnique(true).HasName(Strings.FourthTableShortStringOptionalUuidIndex());

                b.ToTable(Strings.FourthTable());

                // An int discriminator: each subtype below claims one value, and a row's value
                // picks which type is built when it is read.
                b.HasDiscriminator<int>(Strings.DiscriminatorColumn());
            });

            modelBuilder.Entity(Strings.SixthEntity(), b =>
            {
                b.Property<int>(Strings.IdProperty())
                 .ValueGeneratedOnAdd()
                 .HasColumnType(Strings.IntegerColumnType());

                b.Property<uint>(Strings.FirstUIntColumn())
                 .HasColumnName(Strings.FirstUIntColumn())
                 .HasColumnType(Strings.IntegerColumnType());

                b.Property<uint>(Strings.SecondUIntColumn())
                 .HasColumnName(Strings.SecondUIntColumn())
                 .HasColumnType(Strings.IntegerColumnType());

                b.Property<long>(Strings.Int64Column())
                 .HasColumnName(Strings.Int64Column())
                 .HasColumnType(Strings.IntegerColumnType());

                b.Property<string>(Strings.OriginUuidColumn())
                 .IsRequired(true)
                 .HasColumnName(Strings.OriginUuidColumn())
                 .HasColumnType(Strings.TextColumnType())
                 .HasMaxLength(36);

                b.Property<uint>(Strings.ThirdUIntColumn())
                 .HasColumnName(Strings.ThirdUIntColumn())
                 .HasColumnType(Strings.IntegerColumnType());

                // UUID is required and capped at 36 characters; it is the principal key the
                // seventh entity points at.
                b.Property<string>(Strings.UuidColumn())
                 .IsRequired(true)
                 .HasColumnName(Strings.UuidColumn())
                 .HasColumnType(Strings.TextColumnType())
                 .HasMaxLength(36);

                b.HasKey(Strings.IdProperty()).HasName(Strings.SixthTablePrimaryKey());
                b.HasIndex(Strings.FirstUIntColumn()).IsUnique(true).HasName(Strings.SixthTableFirstUIntIndex());
                b.HasIndex(Strings.Int64Column()).HasName(Strings.SixthTableInt64Index());
                b.HasIndex(Strings.UuidColumn()).IsUnique(true).HasName(Strings.SixthTableUuidIndex());
                // Composite unique index matching the OriginUUID and ThirdUInt index created in
                // Up.
                b.HasIndex(Strings.OriginUuidColumn(), Strings.ThirdUIntColumn()).IsUnique(true).HasName(Strings.SixthTableOriginUuidThirdUIntIndex());

                b.ToTable(Strings.SixthTable());
            });

            modelBuilder.Entity(Strings.SeventhEntity(), b =>
            {
                b.Property<int>(Strings.IdProperty())
                 .ValueGeneratedOnAdd()
                 .HasColumnType(Strings.IntegerColumnType());

                b.Property<uint>(Strings.FirstUIntColumn())
                 .HasColumnName(Strings.FirstUIntColumn())
                 .HasColumnType(Strings.IntegerColumnType());

                b.Property<uint>(Strings.SecondUIntColumn())
                 .HasColumnName(Strings.SecondUIntColumn())
                 .HasColumnType(Strings.IntegerColumnType());

                b.Property<long>(Strings.Int64Column())
                 .HasColumnName(Strings.Int64Column())
                 .HasColumnType(Strings.IntegerColumnType());

                // A nullable bool property mapped to an integer-typed column; it is the seventh
                // table's nullable column.
                b.Property<bool?>(Strings.NullableBoolColumn())
                 .HasColumnName(Strings.NullableBoolColumn())
                 .HasColumnType(Strings.IntegerColumnType());

                b.Property<string>(Strings.UuidColumn())
                 .IsRequired(true)
                 .HasColumnName(Strings.UuidColumn())
                 .HasColumnType(Strings.TextColumnType())
                 .HasMaxLength(36);

                b.HasKey(Strings.IdProperty()).HasName(Strings.SeventhTablePrimaryKey());
                b.HasIndex(Strings.FirstUIntColumn()).IsUnique(true).HasName(Strings.SeventhTableFirstUIntIndex());
                b.HasIndex(Strings.Int64Column()).HasName(Strings.SeventhTableInt64Index());
                b.HasIndex(Strings.UuidColumn()).IsUnique(true).HasName(Strings.SeventhTableUuidIndex());

                b.ToTable(Strings.SeventhTable());
            });

            modelBuilder.Entity(Strings.FifthEntity(), b =>
            {
                b.Property<int>(Strings.IdProperty())
                 .ValueGeneratedOnAdd()
                 .HasColumnType(Strings.IntegerColumnType());

                b.Property<uint>(Strings.FirstUIntColumn())
                 .HasColumnName(Strings.FirstUIntColumn())
                 .HasColumnType(Strings.IntegerColumnType());

                b.Property<uint>(Strings.SecondUIntColumn())
                 .HasColumnName(Strings.SecondUIntColumn())
                 .HasColumnType(Strings.IntegerColumnType());

                b.HasKey(Strings.IdProperty());

                b.ToTable(Strings.FifthTable());
            });

            // Subtype with discriminator 1 adds no properties, so rows of this type leave the
            // derived uint, byte and ushort columns empty.
            modelBuilder.Entity(Strings.FourthEntityFirstSubtype(), b =>
            {
                b.HasBaseType(Strings.FourthEntity());

                b.HasDiscriminator().HasValue(1);
            });

            // Subtype with discriminator 0 owns the three extra properties. Reading a row whose
            // discriminator is 0 yields this type with those columns filled in.
            modelBuilder.Entity(Strings.FourthEntitySecondSubtype(), b =>
            {
                b.HasBaseType(Strings.FourthEntity());

                b.Property<uint>(Strings.DerivedUIntColumn())
                 .HasColumnName(Strings.DerivedUIntColumn())
                 .HasColumnType(Strings.IntegerColumnType());

                b.Property<byte>(Strings.ByteColumn())
                 .HasColumnName(Strings.ByteColumn())
                 .HasColumnType(Strings.IntegerColumnType());

                b.Property<ushort>(Strings.UShortColumn())
                 .HasColumnName(Strings.UShortColumn())
                 .HasColumnType(Strings.IntegerColumnType());

                // Declared on this subtype because it uses the subtype's own properties, yet it
                // lands on the shared fourth table as the composite unique index from Up.
                b.HasIndex(Strings.ShortStringProperty(), Strings.UShortColumn(), Strings.ByteColumn(), Strings.DerivedUIntColumn()).IsUnique(true).HasName(Strings.FourthTableCompositeIndex());

                b.HasDiscriminator().HasValue(0);
            });

            modelBuilder.Entity(Strings.SixthEntity(), b =>
            {
                // One fourth-table row to many sixth rows, joined on OriginUUID instead of Id
                // through HasPrincipalKey; required, with cascading delete as in Up's foreign key.
                b.HasOne(Strings.FourthEntity(), Strings.SixthEntityPrincipalNavigation())
                 .WithMany(Strings.SixthTable())
                 .HasForeignKey(Strings.OriginUuidColumn())
                 .HasConstraintName(Strings.SixthTableForeignKey())
                 .HasPrincipalKey(Strings.OriginUuidColumn())
                 .OnDelete(DeleteBehavior.Cascade)
                 .IsRequired(true);
            });

            modelBuilder.Entity(Strings.SeventhEntity(), b =>
            {
                // One-to-one between sixth and seventh on UUID, with the seventh as the dependent
                // side. It is required, and Restrict matches the ReferentialAction in Up.
                b.HasOne(Strings.SixthEntity(), Strings.SeventhEntityPrincipalNavigation())
                 .WithOne(Strings.SixthEntityDependentNavigation())
                 .HasForeignKey(Strings.SeventhEntity(), Strings.UuidColumn())
                 .HasPrincipalKey(Strings.SixthEntity(), Strings.UuidColumn())
                 .OnDelete(DeleteBehavior.Restrict)
                 .IsRequired(true);
            });
        }
    }
}
