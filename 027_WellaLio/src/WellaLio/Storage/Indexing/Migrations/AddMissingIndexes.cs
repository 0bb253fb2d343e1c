/*
 * Rebuilds one table: it creates a replacement under a temporary name, runs raw SQL, drops the old
 * table and renames the replacement into its place, then adds indexes to that table and to six
 * others. Up performs these schema steps in a fixed order, and Down refuses to run.
 * BuildTargetModel records the entity model as it stands after Up. The index and key names created
 * in Up reappear in BuildTargetModel's HasName calls, which ties each CreateIndex to the entity it
 * belongs to, so the two should keep describing the same schema.
 */
#nullable enable
using System;
using Annotations;
using Messages;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using ColumnOperation = Microsoft.EntityFrameworkCore.Migrations.Operations.Builders.OperationBuilder<Microsoft.EntityFrameworkCore.Migrations.Operations.AddColumnOperation>;
namespace WellaLio.Storage.Indexing.Migrations
{
    /// <summary>
    /// The DbContext attribute binds this migration to DatabaseContext. EF Core sorts and records
    /// applied migrations by the identifier in the Migration attribute, so changing it makes the
    /// migration look new to databases that already ran it.
    /// </summary>
    [DbContext(typeof(DatabaseContext))]
    [Migration("20200630115352_AddMissingIndexes")]
    internal class AddMissingIndexes : Migration
    {
        /// <summary>
        /// The steps depend on their order. The replacement table must exist before the SQL calls,
        /// the old table must be dropped before the rename can reuse its name, and the rebuilt
        /// table's indexes come after the rename so they attach to the final table name.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The seven columns, in order int, uint, uint, long, 36-char string, uint and 36-char
            // string, match in type and length the seven properties that BuildTargetModel gives
            // entity Strings.Nl(). That entity maps to Strings.mY(), the name this table takes
            // after the rename.
            migrationBuilder.CreateTable(name: Strings.NO(),
                columns: table => new UuidRecord<ColumnOperation, ColumnOperation, ColumnOperation, ColumnOperation, ColumnOperation, ColumnOperation, ColumnOperation>(
                    table.Column<int>().Annotation(Strings.UT(), true),
                    table.Column<uint>(),
                    table.Column<uint>(),
                    table.Column<long>(),
                    table.Column<string>(maxLength: 36),
                    table.Column<uint>(),
                    table.Column<string>(maxLength: 36)),
                constraints: table =>
                {
                    // This key name equals the one BuildTargetModel assigns with
                    // HasName(Strings.ts()) for Strings.Nl(), so the key keeps it after the
                    // rename.
                    table.PrimaryKey(name: Strings.ts(), x => x.Id);
                    // The unique constraint makes UUID an alternate key, so an insert with a
                    // duplicate value is rejected.
                    table.UniqueConstraint(name: Strings.Uw(), x => x.UUID);
                    // With Restrict, deleting a row of Strings.mX() fails while rows here still
                    // reference its Strings.DQ() value, rather than cascading. The target model
                    // configures the same DeleteBehavior.Restrict.
                    table.ForeignKey(name: Strings.Uz(), column: x => x.OriginUUID, principalTable: Strings.mX(), principalColumn: Strings.DQ(), onDelete: ReferentialAction.Restrict);
                });

            // This statement runs inside the migration's transaction, while the next one opts out
            // with suppressTransaction: true. Both run before the drop, so they can still reach
            // the old table.
            migrationBuilder.Sql(sql: Strings.No(), suppressTransaction: false);
            migrationBuilder.Sql(sql: Strings.NP(), suppressTransaction: true);

            // Dropping the old table frees its name for the rename below, and swapping these two
            // steps would fail because the name would still be taken.
            migrationBuilder.DropTable(name: Strings.mY());
            migrationBuilder.RenameTable(name: Strings.NO(), newName: Strings.mY());

            // These four indexes carry the names and uniqueness BuildTargetModel declares for
            // Strings.Nl(): unique on Strings.Nd(), non-unique on Strings.Ne(), unique on
            // Strings.Nf(), and unique over the pair Strings.DQ() and Strings.Ng(). With that
            // pair, one Strings.DQ() value may repeat as long as each Strings.Ng() differs, e.g.
            // (a, 1) and (a, 2) but not (a, 1) twice.
            migrationBuilder.CreateIndex(name: Strings.ND(), table: Strings.mY(), column: Strings.Nd(), unique: true);
            migrationBuilder.CreateIndex(name: Strings.NE(), table: Strings.mY(), column: Strings.Ne());
            migrationBuilder.CreateIndex(name: Strings.NF(), table: Strings.mY(), column: Strings.Nf(), unique: true);
            migrationBuilder.CreateIndex(name: Strings.Np(), table: Strings.mY(), columns: new[] { Strings.DQ(), Strings.Ng() }, unique: true);

            // Both statements run outside the migration transaction, after the rebuilt table and
            // its indexes exist.
            migrationBuilder.Sql(sql: Strings.NQ(), suppressTransaction: true);
            migrationBuilder.Sql(sql: Strings.Nq(), suppressTransaction: true);

            // Each remaining index targets another table and matches an index in BuildTargetModel
            // by name: Strings.NR() on Strings.Nm(), Strings.Nr() on Strings.NM(), Strings.Ns() on
            // Strings.NL(), Strings.NT() on Strings.Nk(), Strings.Nt() on Strings.NK() and
            // Strings.NU() on Strings.Nj().
            migrationBuilder.CreateIndex(name: Strings.NR(), table: Strings.mx(), column: Strings.Nd());
            migrationBuilder.CreateIndex(name: Strings.Nr(), table: Strings.my(), columns: new[] { Strings.Nf(), Strings.NS() }, unique: true);
            // The unique index makes each Strings.DQ() value identify one row of Strings.mX().
            // BuildTargetModel also uses this column as the principal key that Strings.Nl() rows
            // reference.
            migrationBuilder.CreateIndex(name: Strings.Ns(), table: Strings.mX(), column: Strings.DQ(), unique: true);
            migrationBuilder.CreateIndex(name: Strings.NT(), table: Strings.mw(), column: Strings.Nd());
            migrationBuilder.CreateIndex(name: Strings.Nt(), table: Strings.mW(), column: Strings.Nd());
            migrationBuilder.CreateIndex(name: Strings.NU(), table: Strings.mv(), column: Strings.Nd());
        }

        /// <summary>
        /// Reverting past this migration throws NotSupportedException, so a database that has
        /// applied it can only move forward.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Describes the whole model after Up, including entities whose tables Up never touches.
        /// Entities are named by strings rather than CLR types. Every non-string property here uses
        /// column type Strings.Ux(), and every string property uses Strings.Uy().
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            modelBuilder.HasAnnotation(Strings.Ni(), Strings.NJ());

            // Strings.Nj(), Strings.NK() and Strings.Nk() share the same shape: an int key
            // Strings.CI(), uint Strings.Nd() and Strings.UY(), long Strings.Ne(), and a
            // non-unique index on Strings.Nd(). The latter two also add a required 17-char string.
            modelBuilder.Entity(Strings.Nj(), b =>
                {
                    // ValueGeneratedOnAdd lets the database supply the key on insert. HasKey below
                    // has no HasName, so the key name follows EF Core's convention.
                    b.Property<int>(Strings.CI())
                        .ValueGeneratedOnAdd()
                        .HasColumnType(Strings.Ux());

                    b.Property<uint>(Strings.Nd())
                        .HasColumnName(Strings.Nd())
                        .HasColumnType(Strings.Ux());

                    b.Property<uint>(Strings.UY())
                        .HasColumnName(Strings.UY())
                        .HasColumnType(Strings.Ux());

                    b.Property<long>(Strings.Ne())
                        .HasColumnName(Strings.Ne())
                        .HasColumnType(Strings.Ux());

                    b.HasKey(Strings.CI());

                    b.HasIndex(Strings.Nd())
                        .HasName(Strings.NU());

                    b.ToTable(Strings.mv());
                });

            modelBuilder.Entity(Strings.NK(), b =>
                {
                    b.Property<int>(Strings.CI())
                        .ValueGeneratedOnAdd()
                        .HasColumnType(Strings.Ux());

                    b.Property<uint>(Strings.Nd())
                        .HasColumnName(Strings.Nd())
                        .HasColumnType(Strings.Ux());

                    b.Property<uint>(Strings.UY())
                        .HasColumnName(Strings.UY())
                        .HasColumnType(Strings.Ux());

                    // Property Strings.DP() is stored in a column named Strings.mz(), whereas the
                    // other properties here reuse their own name as the column name.
                    b.Property<string>(Strings.DP())
                        .IsRequired()
                        .HasColumnName(Strings.mz())
                        .HasColumnType(Strings.Uy())
                        .HasMaxLength(17);

                    b.Property<long>(Strings.Ne())
                        .HasColumnName(Strings.Ne())
                        .HasColumnType(Strings.Ux());

                    b.HasKey(Strings.CI());

                    b.HasIndex(Strings.Nd())
                        .HasName(Strings.Nt());

                    b.ToTable(Strings.mW());
                });

            modelBuilder.Entity(Strings.Nk(), b =>
                {
                    b.Property<int>(Strings.CI())
                        .ValueGeneratedOnAdd()
                        .HasColumnType(Strings.Ux());

                    b.Property<uint>(Strings.Nd())
                        .HasColumnName(Strings.Nd())
                        .HasColumnType(Strings.Ux());

                    b.Property<uint>(Strings.UY())
                        .HasColumnName(Strings.UY())
                        .HasColumnType(Strings.Ux());

                    b.Property<string>(Strings.DP())
                        .IsRequired()
                        .HasColumnName(Strings.mz())
                        .HasColumnType(Strings.Uy())
                        .HasMaxLength(17);

                    b.Property<long>(Strings.Ne())
                        .HasColumnName(Strings.Ne())
                        .HasColumnType(Strings.Ux());

                    b.HasKey(Strings.CI());

                    b.HasIndex(Strings.Nd())
                        .HasName(Strings.NT());

                    b.ToTable(Strings.mw());
                });

            // Strings.NL() is the root of a hierarchy stored in the single table Strings.mX(). Its
            // int property Strings.UZ() is the discriminator that tells the derived entities
            // apart.
            modelBuilder.Entity(Strings.NL(), b =>
                {
                    b.Property<int>(Strings.CI())
                        .ValueGeneratedOnAdd()
                        .HasColumnType(Strings.Ux());

                    b.Property<string>(Strings.DP())
                        .IsRequired()
                        .HasColumnName(Strings.mz())
                        .HasColumnType(Strings.Uy())
                        .HasMaxLength(17);

                    // This property has no IsRequired, so the column accepts null, up to 40
                    // characters.
                    b.Property<string>(Strings.Dp())
                        .HasColumnName(Strings.Dp())
                        .HasColumnType(Strings.Uy())
                        .HasMaxLength(40);

                    b.Property<string>(Strings.Nc())
                        .HasColumnName(Strings.Nc())
                        .HasColumnType(Strings.Uy())
                        .HasMaxLength(36);

                    b.Property<string>(Strings.DQ())
                        .IsRequired()
                        .HasColumnName(Strings.DQ())
                        .HasColumnType(Strings.Uy())
                        .HasMaxLength(36);

                    b.Property<int>(Strings.UZ())
                        .HasColumnType(Strings.Ux());

                    b.HasKey(Strings.CI())
                        .HasName(Strings.UV());

                    // Non-unique index on Strings.DP() alone, alongside the two unique composites
                    // below.
                    b.HasIndex(Strings.DP())
                        .HasName(Strings.NB());

                    b.HasIndex(Strings.DQ())
                        .IsUnique()
                        .HasName(Strings.Ns());

                    // One Strings.DP() value may repeat only with a different Strings.Dp(), or, in
                    // the next index, a different Strings.Nc().
                    b.HasIndex(Strings.DP(), Strings.Dp())
                        .IsUnique()
                        .HasName(Strings.Nb());

                    b.HasIndex(Strings.DP(), Strings.Nc())
                        .IsUnique()
                        .HasName(Strings.NC());

                    b.ToTable(Strings.mX());

                    // Rows whose discriminator is 1 load as Strings.NN() and rows whose
                    // discriminator is 0 load as Strings.Nn(), per the HasValue calls below.
                    b.HasDiscriminator<int>(Strings.UZ());
                });

            // Describes the rebuilt table from Up, with the same seven columns, key name and four
            // indexes.
            modelBuilder.Entity(Strings.Nl(), b =>
                {
                    b.Property<int>(Strings.CI())
                        .ValueGeneratedOnAdd()
                        .HasColumnType(Strings.Ux());

                    b.Property<uint>(Strings.Nd())
                        .HasColumnName(Strings.Nd())
                        .HasColumnType(Strings.Ux());

                    b.Property<uint>(Strings.UY())
                        .HasColumnName(Strings.UY())
                        .HasColumnType(Strings.Ux());

                    b.Property<long>(Strings.Ne())
                        .HasColumnName(Strings.Ne())
                        .HasColumnType(Strings.Ux());

                    b.Property<string>(Strings.DQ())
                        .IsRequired()
                        .HasColumnName(Strings.DQ())
                        .HasColumnType(Strings.Uy())
                        .HasMaxLength(36);

                    b.Property<uint>(Strings.Ng())
                        .HasColumnName(Strings.Ng())
                        .HasColumnType(Strings.Ux());

                    b.Property<string>(Strings.Nf())
                        .IsRequired()
                        .HasColumnName(Strings.Nf())
                        .HasColumnType(Strings.Uy())
                        .HasMaxLength(36);

                    b.HasKey(Strings.CI())
                        .HasName(Strings.ts());

                    b.HasIndex(Strings.Nd())
                        .IsUnique()
                        .HasName(Strings.ND());

                    b.HasIndex(Strings.Ne())
                        .HasName(Strings.NE());

                    b.HasIndex(Strings.Nf())
                        .IsUnique()
                        .HasName(Strings.NF());

                    b.HasIndex(Strings.DQ(), Strings.Ng())
                        .IsUnique()
                        .HasName(Strings.Np());

                    b.ToTable(Strings.mY());
                });

            // Strings.NM() maps to Strings.my(). Its Strings.Nf() is unique alone and also unique
            // paired with the nullable bool Strings.NS(). It serves as the foreign key of the
            // one-to-one relationship configured at the end.
            modelBuilder.Entity(Strings.NM(), b =>
                {
                    b.Property<int>(Strings.CI())
                        .ValueGeneratedOnAdd()
                        .HasColumnType(Strings.Ux());

                    b.Property<uint>(Strings.Nd())
                        .HasColumnName(Strings.Nd())
                        .HasColumnType(Strings.Ux());

                    b.Property<uint>(Strings.UY())
                        .HasColumnName(Strings.UY())
                        .HasColumnType(Strings.Ux());

                    b.Property<long>(Strings.Ne())
                        .HasColumnName(Strings.Ne())
                        .HasColumnType(Strings.Ux());

                    b.Property<bool?>(Strings.NS())
                        .HasColumnName(Strings.NS())
                        .HasColumnType(Strings.Ux());

                    b.Property<string>(Strings.Nf())
                        .IsRequired()
                        .HasColumnName(Strings.Nf())
                        .HasColumnType(Strings.Uy())
                        .HasMaxLength(36);

                    b.HasKey(Strings.CI())
                        .HasName(Strings.tW());

                    b.HasIndex(Strings.Nd())
                        .IsUnique()
                        .HasName(Strings.NH());

                    b.HasIndex(Strings.Ne())
                        .HasName(Strings.Nh());

                    b.HasIndex(Strings.Nf())
                        .IsUnique()
                        .HasName(Strings.NI());

                    b.HasIndex(Strings.Nf(), Strings.NS())
                        .IsUnique()
                        .HasName(Strings.Nr());

                    b.ToTable(Strings.my());
                });

            // Strings.Nm() has only the key, two uint columns and a non-unique index on
            // Strings.Nd().
            modelBuilder.Entity(Strings.Nm(), b =>
                {
                    b.Property<int>(Strings.CI())
                        .ValueGeneratedOnAdd()
                        .HasColumnType(Strings.Ux());

                    b.Property<uint>(Strings.Nd())
                        .HasColumnName(Strings.Nd())
                        .HasColumnType(Strings.Ux());

                    b.Property<uint>(Strings.UY())
                        .HasColumnName(Strings.UY())
                        .HasColumnType(Strings.Ux());

                    b.HasKey(Strings.CI());

                    b.HasIndex(Strings.Nd())
                        .HasName(Strings.NR());

                    b.ToTable(Strings.mx());
                });

            modelBuilder.Entity(Strings.NN(), b =>
                {
                    // Strings.NN() adds no properties. Its rows differ from Strings.Nn() rows only
                    // by discriminator value 1.
                    b.HasBaseType(Strings.NL());

                    b.HasDiscriminator()
                        .HasValue(1);
                });

            // The three numeric properties added here are used only by Strings.Nn() rows, but they
            // live in the shared table Strings.mX().
            modelBuilder.Entity(Strings.Nn(), b =>
                {
                    b.HasBaseType(Strings.NL());

                    b.Property<uint>(Strings.Jj())
                        .HasColumnName(Strings.Jj())
                        .HasColumnType(Strings.Ux());

                    b.Property<byte>(Strings.Na())
                        .HasColumnName(Strings.Na())
                        .HasColumnType(Strings.Ux());

                    b.Property<ushort>(Strings.NA())
                        .HasColumnName(Strings.NA())
                        .HasColumnType(Strings.Ux());

                    // The unique four-column index combines the base property Strings.DP() with
                    // the three properties declared above.
                    b.HasIndex(Strings.DP(), Strings.NA(), Strings.Na(), Strings.Jj())
                        .IsUnique()
                        .HasName(Strings.mZ());

                    b.HasDiscriminator()
                        .HasValue(0);
                });

            // Many Strings.Nl() rows may point at one Strings.NL() row, matched by Strings.DQ() on
            // both sides instead of the int key. IsRequired means every row needs that reference.
            // Restrict blocks deleting a referenced Strings.NL() row.
            modelBuilder.Entity(Strings.Nl(), b =>
                {
                    b.HasOne(Strings.NL(), Strings.FA())
                        .WithMany(Strings.mY())
                        .HasForeignKey(Strings.DQ())
                        .HasPrincipalKey(Strings.DQ())
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();
                });

            // One-to-one link: each Strings.NM() row references the Strings.Nl() row with the same
            // Strings.Nf(). The unique indexes on Strings.Nf() in both entities allow at most one
            // row on each side per value.
            modelBuilder.Entity(Strings.NM(), b =>
                {
                    b.HasOne(Strings.Nl(), Strings.DR())
                        .WithOne(Strings.@is())
                        .HasForeignKey(Strings.NM(), Strings.Nf())
                        .HasPrincipalKey(Strings.Nl(), Strings.Nf())
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();
                });
        }
    }
}
