/*
 * Rebuilds the SQLite index database into two new tables, connected_devices and cash_registers,
 * and records the model that results. Up copies each old table into a staging table and drops the
 * old index names so they can be reused. It then builds staging tables with the new column layout
 * and unique indexes, turns off foreign key enforcement, drops the old tables and renames the
 * staging tables into place. Down always throws, so this step cannot be reverted. BuildTargetModel
 * describes the entity model that holds after Up, which EF Core uses as the baseline when it diffs
 * the next migration.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using System;

namespace WellaLio.Storage.Indexing.Migrations
{
    /// <summary>
    /// The DbContext attribute binds this migration to DatabaseContext, and the Migration attribute
    /// gives the ID whose sort order decides when EF applies it relative to other migrations.
    /// </summary>
    [DbContext(typeof(DatabaseContext))]
    [Migration("20200924092020_RemoveRegistrationTable")]
    internal class RemoveRegistrationTable : Migration
    {
        /// <summary>
        /// The order of steps matters here: index names in SQLite are shared across the whole
        /// database, and a table name must be free before it can be created or renamed into. Old
        /// indexes and tables are therefore dropped before their names are reused.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The builder is required because every step below calls into it.
            if (migrationBuilder is null)
            {
                throw new ArgumentNullException(nameof(migrationBuilder));
            }

            // The table is null because SQLite drops an index by its name alone.
            migrationBuilder.DropIndex(
                name: "devices_uuid_uindex",
                table: null,
                schema: null);

            migrationBuilder.Sql("PRAGMA foreign_keys = 0;");
            // CREATE TABLE ... AS SELECT copies the column values and rows of devices, but none of
            // its indexes or constraints.
            migrationBuilder.Sql("CREATE TABLE sqlitestudio_temp_table AS SELECT * FROM devices;");

            migrationBuilder.DropIndex(
                name: "transport_devices_uuid_uindex",
                table: null,
                schema: null);

            // The staging table left by the copy at 26 has to be dropped first, because CREATE
            // TABLE fails when the name already exists.
            migrationBuilder.Sql("PRAGMA foreign_keys = 0;");
            migrationBuilder.Sql("DROP TABLE sqlitestudio_temp_table;");
            migrationBuilder.Sql("CREATE TABLE sqlitestudio_temp_table AS SELECT * FROM transport_devices;");

            migrationBuilder.DropIndex(
                name: "transfers_or_devices_uuid_uindex",
                table: null,
                schema: null);

            migrationBuilder.Sql("PRAGMA foreign_keys = 0;");
            // This follows the same drop-then-copy pattern as 33-35, this time for
            // transfers_or_devices.
            migrationBuilder.Sql("DROP TABLE sqlitestudio_temp_table;");
            migrationBuilder.Sql("CREATE TABLE sqlitestudio_temp_table AS SELECT * FROM transfers_or_devices;");

            migrationBuilder.DropIndex(
                name: "remote_cash_registers_request_id_uindex",
                table: null,
                schema: null);

            migrationBuilder.Sql("PRAGMA foreign_keys = 0;");
            migrationBuilder.Sql("DROP TABLE sqlitestudio_temp_table;");
            migrationBuilder.Sql("CREATE TABLE sqlitestudio_temp_table AS SELECT * FROM remote_cash_registers;");
            // Dropping the last copy frees the name sqlitestudio_temp_table so CreateTable below
            // can build the new layout under it.
            migrationBuilder.Sql("DROP TABLE sqlitestudio_temp_table;");

            // This table takes the layout of connected_devices and holds both kinds of row. The
            // certificate, receipt and cashier columns are nullable where only one kind of row
            // fills them.
            migrationBuilder.CreateTable(
                name: "sqlitestudio_temp_table",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    DeviceSeed = table.Column<uint>(nullable: false),
                    TransactionId = table.Column<uint>(nullable: false),
                    OnlineRegisterRequestRequestId = table.Column<long>(nullable: false),
                    Organization = table.Column<string>(maxLength: 17, nullable: false),
                    Unknown = table.Column<int>(nullable: false),
                    DeviceEetCertificateId = table.Column<string>(maxLength: 36, nullable: true),
                    DeviceEdesCertificateId = table.Column<string>(maxLength: 40, nullable: true),
                    DeviceParagonCertificateId = table.Column<string>(maxLength: 36, nullable: false),
                    UUID = table.Column<string>(maxLength: 36, nullable: false),
                    SequentialNumber = table.Column<uint>(nullable: false),
                    DeviceReceiptStatus = table.Column<bool>(nullable: true),
                    FiscalDeviceCashier = table.Column<uint>(nullable: true),
                    DeviceReceiptBody = table.Column<byte>(nullable: true),
                    DeviceReceiptLength = table.Column<ushort>(nullable: true)
                },
                constraints: table =>
                {
                    // The key names match the table name this staging table gets at 191. The
                    // alternate key on UUID is needed because cash_registers points its foreign
                    // key at UUID rather than at Id.
                    table.PrimaryKey("PK_connected_devices", x => x.Id);
                    table.UniqueConstraint("AK_connected_devices_UUID", x => x.UUID);
                });

            // INSERT ... SELECT pairs columns by position, so the first selected column (UUID)
            // goes into the first listed column (FK_uuid), and so on through all twelve.
            migrationBuilder.Sql("INSERT INTO sqlitestudio_temp_table (FK_uuid, FK_request_id, Organization, Building, Cashier, EET_uuid, EDES_uuid, Paragon_uuid, FK_seed, Status, Body, Length) SELECT UUID, request_id, fs_organization, fs_building, fs_cashier, fsc_eet, fsc_edes, fsc_paragon, seed, receipt_status, receipt_body, receipt_length FROM remote_cash_registers;");

            // SQLite treats NULLs as distinct in a unique index. Two rows with paragon id "X" and
            // a null status never collide here, but two rows with "X" and status 1 do.
            migrationBuilder.CreateIndex(
                name: "connected_devices_paragon_status_uindex",
                table: "sqlitestudio_temp_table",
                columns: new[] { "DeviceParagonCertificateId", "DeviceReceiptStatus" },
                unique: true);

            migrationBuilder.Sql("PRAGMA foreign_keys = 0;");
            // The index made here on the old connected_devices table is dropped again by name at
            // 93. That leaves connected_devices_request_id_uindex free for the staging table at
            // 117.
            migrationBuilder.Sql("CREATE UNIQUE INDEX connected_devices_request_id_uindex ON connected_devices (OnlineRegisterRequestRequestId);");
            migrationBuilder.DropIndex(
                name: "connected_devices_request_id_uindex",
                table: null,
                schema: null);
            // These drops free the old connected_devices index names so the same names can be
            // created on the staging table below.
            migrationBuilder.DropIndex(
                name: "connected_devices_organization_format_index",
                table: null,
                schema: null);
            migrationBuilder.DropIndex(
                name: "connected_devices_organization_uindex",
                table: null,
                schema: null);
            migrationBuilder.DropIndex(
                name: "connected_devices_uuid_uindex",
                table: null,
                schema: null);
            // This index sits on the old connected_devices table, so it goes away when that table
            // is dropped at 189.
            migrationBuilder.Sql("CREATE UNIQUE INDEX connected_devices_organization_uindex ON connected_devices (FiscalDeviceOrganization, OnlineRegisterRequestRequestId);");

            // Because index names are shared database-wide, this only succeeds after
            // connected_devices_uuid_uindex was dropped at 105.
            migrationBuilder.CreateIndex(
                name: "connected_devices_uuid_uindex",
                table: "sqlitestudio_temp_table",
                column: "UUID",
                unique: true);
            // The other unique indexes that the target model declares on connected_devices.
            migrationBuilder.Sql("CREATE UNIQUE INDEX connected_devices_request_id_uindex ON sqlitestudio_temp_table (DeviceSeed);");
            // A device cannot use the same sequential number twice under one paragon certificate.
            // For example, a second row with the same certificate and SequentialNumber 7 is
            // rejected.
            migrationBuilder.Sql("CREATE UNIQUE INDEX connected_devices_paragon_sequence_uindex ON sqlitestudio_temp_table (DeviceParagonCertificateId, SequentialNumber);");
            // A row whose EDES certificate is null never conflicts here, because of the NULL rule
            // noted at 85. So rows without that certificate can share an organization and a
            // sequential number.
            migrationBuilder.Sql("CREATE UNIQUE INDEX connected_devices_edes_sequence_uindex ON sqlitestudio_temp_table (Organization, DeviceEdesCertificateId, SequentialNumber);");
            migrationBuilder.Sql("CREATE UNIQUE INDEX connected_devices_eet_sequence_uindex ON sqlitestudio_temp_table (Organization, DeviceEetCertificateId, SequentialNumber);");
            // Unknown is the discriminator column, which makes a seed unique per organization and
            // per kind of row. The same seed may appear once as a connected device (0) and once as
            // a cash register (1).
            migrationBuilder.Sql("CREATE UNIQUE INDEX connected_devices_organization_kind_seed_uindex ON sqlitestudio_temp_table (Organization, Unknown, DeviceSeed);");
            migrationBuilder.Sql("CREATE UNIQUE INDEX connected_devices_organization_paragon_status_seed_uindex ON sqlitestudio_temp_table (Organization, DeviceParagonCertificateId, DeviceReceiptStatus, DeviceSeed);");
            // Rows of kind 1 leave cashier, body and length null, so this index only constrains
            // rows of kind 0.
            migrationBuilder.Sql("CREATE UNIQUE INDEX connected_devices_receipt_uindex ON sqlitestudio_temp_table (Organization, FiscalDeviceCashier, DeviceReceiptBody, DeviceReceiptLength, SequentialNumber);");

            migrationBuilder.Sql("PRAGMA foreign_keys = 1;");
            // Enforcement is off while the old tables are dropped, so rows in other tables that
            // still refer to them do not block the drop.
            migrationBuilder.Sql("PRAGMA foreign_keys = 0;");
            migrationBuilder.Sql("DROP TABLE devices;");
            migrationBuilder.Sql("DROP TABLE transport_devices;");

            // The second staging table takes the layout of cash_registers. Its RequestUUID
            // references UUID in the first staging table, which is why that table was built first.
            migrationBuilder.CreateTable(
                name: "sqlitestudio_temp_table_2",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    DeviceSeed = table.Column<uint>(nullable: false),
                    TransactionId = table.Column<uint>(nullable: false),
                    OnlineRegisterRequestRequestId = table.Column<long>(nullable: false),
                    Organization = table.Column<string>(maxLength: 17, nullable: false),
                    Unknown = table.Column<int>(nullable: false),
                    RequestUUID = table.Column<string>(maxLength: 36, nullable: false),
                    DeviceReceiptStatus = table.Column<bool>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_cash_registers", x => x.Id);
                    // Restrict means a connected-device row cannot be deleted while a cash
                    // register still points at its UUID.
                    table.ForeignKey(
                        name: "FK_cash_registers_connected_devices_RequestUUID",
                        column: x => x.RequestUUID,
                        principalTable: "sqlitestudio_temp_table",
                        principalColumn: "UUID",
                        onDelete: ReferentialAction.Restrict);
                });

            // This copies transfers_or_devices rows into the first staging table, matching columns
            // by position as at 83.
            migrationBuilder.Sql("INSERT INTO sqlitestudio_temp_table (FK_uuid, FK_request_id, Organization, Building, Cashier) SELECT UUID, request_id, fs_organization, fs_building, fs_cashier FROM transfers_or_devices;");

            // These drops free the old cash_registers index names, so that two of them can be
            // recreated on the second staging table at 181-182.
            migrationBuilder.DropIndex(
                name: "cash_registers_UUID_uindex",
                table: null,
                schema: null);
            migrationBuilder.DropIndex(
                name: "cash_registers_request_id_index",
                table: null,
                schema: null);
            migrationBuilder.DropIndex(
                name: "cash_registers_transfer_or_device_index",
                table: null,
                schema: null);
            migrationBuilder.DropIndex(
                name: "cash_registers_request_id_uindex",
                table: null,
                schema: null);
            migrationBuilder.Sql("CREATE INDEX local_cash_registers_request_id_index ON local_cash_registers (OnlineRegisterRequestRequestId);");

            // A unique RequestUUID turns the foreign key into a one-to-one link: each connected
            // device backs at most one cash-register row.
            migrationBuilder.CreateIndex(
                name: "local_cash_registers_request_id_uindex",
                table: "sqlitestudio_temp_table_2",
                column: "RequestUUID",
                unique: true);
            // The other unique indexes that the target model declares on cash_registers.
            migrationBuilder.Sql("CREATE UNIQUE INDEX cash_registers_UUID_uindex ON sqlitestudio_temp_table_2 (DeviceSeed);");
            // This matches connected_devices_organization_kind_seed_uindex at 121, so seeds are
            // unique per organization and kind on this table too.
            migrationBuilder.Sql("CREATE UNIQUE INDEX cash_registers_organization_kind_seed_uindex ON sqlitestudio_temp_table_2 (Organization, Unknown, DeviceSeed);");

            migrationBuilder.Sql("PRAGMA foreign_keys = 1;");

            migrationBuilder.Sql("PRAGMA foreign_keys = 0;", suppressTransaction: true);
            // Dropping transport_requests frees the name that connected_requests takes at 200.
            migrationBuilder.DropTable(
                name: "transport_requests");
            // The old table must go before the rename at 191, because a rename fails when the
            // target name exists.
            migrationBuilder.DropTable(
                name: "connected_devices");
            migrationBuilder.RenameTable(
                name: "sqlitestudio_temp_table",
                newName: "connected_devices");
            // The same drop-then-rename order gives sqlitestudio_temp_table_2 the name
            // cash_registers.
            migrationBuilder.DropTable(
                name: "cash_registers");
            migrationBuilder.RenameTable(
                name: "sqlitestudio_temp_table_2",
                newName: "cash_registers");
            // Its rows were already copied at 155, so the source table can now be removed.
            migrationBuilder.Sql("DROP TABLE transfers_or_devices;", suppressTransaction: true);
            migrationBuilder.Sql("ALTER TABLE connected_requests RENAME TO transport_requests", suppressTransaction: true);
            // Enforcement comes back on only after every table holds its final name.
            migrationBuilder.Sql("PRAGMA foreign_keys = 1;", suppressTransaction: true);
        }

        /// <summary>
        /// Any attempt to revert past this migration fails with NotSupportedException. No reverse
        /// of the table swap is provided.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// EF does not run this against the database. It is the model snapshot that the next
        /// migration is diffed against, so it must describe the tables exactly as Up leaves them.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.8");

            // This entity still maps the old devices table. Its non-unique DeviceSeed index
            // carries the name dropped at 20.
            modelBuilder.Entity("WellaLio.Storage.Indexing.DeviceData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<uint>("DeviceSeed")
                        .HasColumnName("DeviceSeed")
                        .HasColumnType("INTEGER");

                    b.Property<uint>("TransactionId")
                        .HasColumnName("TransactionId")
                        .HasColumnType("INTEGER");

                    b.Property<long>("OnlineRegisterRequestRequestId")
                        .HasColumnName("OnlineRegisterRequestRequestId")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("DeviceSeed")
                        .HasName("devices_uuid_uindex");

                    b.ToTable("devices");
                });

            // This maps transport_devices, whose DeviceSeed index is the one dropped at 28. The C#
            // property FiscalDeviceOrganization is stored in a column named Organization.
            modelBuilder.Entity("WellaLio.Storage.Indexing.TransportDeviceData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<uint>("DeviceSeed")
                        .HasColumnName("DeviceSeed")
                        .HasColumnType("INTEGER");

                    b.Property<uint>("TransactionId")
                        .HasColumnName("TransactionId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("FiscalDeviceOrganization")
                        .IsRequired()
                        .HasColumnName("Organization")
                        .HasColumnType("TEXT")
                        .HasMaxLength(17);

                    b.Property<long>("OnlineRegisterRequestRequestId")
                        .HasColumnName("OnlineRegisterRequestRequestId")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("DeviceSeed")
                        .HasName("transport_devices_uuid_uindex");

                    b.ToTable("transport_devices");
                });

            // This maps transfers_or_devices, whose DeviceSeed index is the one dropped at 37.
            modelBuilder.Entity("WellaLio.Storage.Indexing.TransferOrDeviceData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<uint>("DeviceSeed")
                        .HasColumnName("DeviceSeed")
                        .HasColumnType("INTEGER");

                    b.Property<uint>("TransactionId")
                        .HasColumnName("TransactionId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("FiscalDeviceOrganization")
                        .IsRequired()
                        .HasColumnName("Organization")
                        .HasColumnType("TEXT")
                        .HasMaxLength(17);

                    b.Property<long>("OnlineRegisterRequestRequestId")
                        .HasColumnName("OnlineRegisterRequestRequestId")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("DeviceSeed")
                        .HasName("transfers_or_devices_uuid_uindex");

                    b.ToTable("transfers_or_devices");
                });

            // The base entity of a table-per-hierarchy mapping on connected_devices. Both subtypes
            // share these columns, and Unknown tells them apart.
            modelBuilder.Entity("WellaLio.Storage.Indexing.DeploymentData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<uint>("DeviceSeed")
                        .HasColumnName("DeviceSeed")
                        .HasColumnType("INTEGER");

                    b.Property<uint>("TransactionId")
                        .HasColumnName("TransactionId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("FiscalDeviceOrganization")
                        .IsRequired()
                        .HasColumnName("Organization")
                        .HasColumnType("TEXT")
                        .HasMaxLength(17);

                    b.Property<long>("OnlineRegisterRequestRequestId")
                        .HasColumnName("OnlineRegisterRequestRequestId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("DeviceEdesCertificateId")
                        .HasColumnName("DeviceEdesCertificateId")
                        .HasColumnType("TEXT")
                        .HasMaxLength(40);

                    b.Property<string>("DeviceEetCertificateId")
                        .HasColumnName("DeviceEetCertificateId")
                        .HasColumnType("TEXT")
                        .HasMaxLength(36);

                    // This property is nullable to match the nullable DeviceReceiptStatus column
                    // created at 56.
                    b.Property<bool?>("DeviceReceiptStatus")
                        .HasColumnName("DeviceReceiptStatus")
                        .HasColumnType("INTEGER");

                    // This is required, matching the non-nullable column at 56. Every row must
                    // carry a paragon certificate id.
                    b.Property<string>("DeviceParagonCertificateId")
                        .IsRequired()
                        .HasColumnName("DeviceParagonCertificateId")
                        .HasColumnType("TEXT")
                        .HasMaxLength(36);

                    b.Property<uint>("SequentialNumber")
                        .HasColumnName("SequentialNumber")
                        .HasColumnType("INTEGER");

                    b.Property<int>("Unknown")
                        .HasColumnName("Unknown")
                        .HasColumnType("INTEGER");

                    // UUID is required and unique. It is also the principal key that cash
                    // registers reference at 535.
                    b.Property<string>("UUID")
                        .IsRequired()
                        .HasColumnName("UUID")
                        .HasColumnType("TEXT")
                        .HasMaxLength(36);

                    b.HasKey("Id")
                        .HasName("PK_connected_devices");

                    // This index makes DeviceSeed unique across every row of connected_devices,
                    // whatever its kind.
                    b.HasIndex("DeviceSeed")
                        .IsUnique()
                        .HasName("connected_devices_request_id_uindex");

                    b.HasIndex("UUID")
                        .IsUnique()
                        .HasName("connected_devices_uuid_uindex");

                    b.HasIndex("DeviceParagonCertificateId", "SequentialNumber")
                        .IsUnique()
                        .HasName("connected_devices_paragon_sequence_uindex");

                    b.HasIndex("FiscalDeviceOrganization", "DeviceEdesCertificateId", "SequentialNumber")
                        .IsUnique()
                        .HasName("connected_devices_edes_sequence_uindex");

                    b.HasIndex("FiscalDeviceOrganization", "DeviceEetCertificateId", "SequentialNumber")
                        .IsUnique()
                        .HasName("connected_devices_eet_sequence_uindex");

                    b.HasIndex("FiscalDeviceOrganization", "Unknown", "DeviceSeed")
                        .IsUnique()
                        .HasName("connected_devices_organization_kind_seed_uindex");

                    b.ToTable("connected_devices");

                    // The Unknown column holds the subtype value: 1 for DeploymentCashRegisterData
                    // at 478 and 0 for DeploymentConnectedDeviceData at 510.
                    b.HasDiscriminator<int>("Unknown");
                });

            // The base entity of a table-per-hierarchy mapping on cash_registers, using Unknown as
            // its discriminator as well.
            modelBuilder.Entity("WellaLio.Storage.Indexing.OnlineRegisterRequests.OnlineRegisterRequest", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<uint>("DeviceSeed")
                        .HasColumnName("DeviceSeed")
                        .HasColumnType("INTEGER");

                    b.Property<uint>("TransactionId")
                        .HasColumnName("TransactionId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("FiscalDeviceOrganization")
                        .IsRequired()
                        .HasColumnName("Organization")
                        .HasColumnType("TEXT")
                        .HasMaxLength(17);

                    b.Property<long>("OnlineRegisterRequestRequestId")
                        .HasColumnName("OnlineRegisterRequestRequestId")
                        .HasColumnType("INTEGER");

                    // Unlike on connected_devices, the status here is non-nullable, matching the
                    // column at 142.
                    b.Property<bool>("DeviceReceiptStatus")
                        .HasColumnName("DeviceReceiptStatus")
                        .HasColumnType("INTEGER");

                    b.Property<string>("RequestUUID")
                        .IsRequired()
                        .HasColumnName("RequestUUID")
                        .HasColumnType("TEXT")
                        .HasMaxLength(36);

                    b.Property<int>("Unknown")
                        .HasColumnName("Unknown")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id")
                        .HasName("PK_cash_registers");

                    // Despite its name, this unique index covers DeviceSeed. It matches the SQL
                    // index created at 181.
                    b.HasIndex("DeviceSeed")
                        .IsUnique()
                        .HasName("cash_registers_UUID_uindex");

                    b.HasIndex("RequestUUID")
                        .IsUnique()
                        .HasName("local_cash_registers_request_id_uindex");

                    // This is the same organization, kind and seed rule as on connected_devices,
                    // this time applied to cash_registers.
                    b.HasIndex("FiscalDeviceOrganization", "Unknown", "DeviceSeed")
                        .IsUnique()
                        .HasName("cash_registers_organization_kind_seed_uindex");

                    b.ToTable("cash_registers");

                    b.HasDiscriminator<int>("Unknown");
                });

            modelBuilder.Entity("WellaLio.Storage.Indexing.RemoteCashRegisterData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<uint>("DeviceSeed")
                        .HasColumnName("DeviceSeed")
                        .HasColumnType("INTEGER");

                    b.Property<uint>("TransactionId")
                        .HasColumnName("TransactionId")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("DeviceSeed")
                        .HasName("remote_cash_registers_request_id_uindex");

                    b.ToTable("remote_cash_registers");
                });

            modelBuilder.Entity("WellaLio.Storage.Indexing.DeploymentCashRegisterData", b =>
                {
                    // These rows live in connected_devices and are picked out by Unknown equal to
                    // 1.
                    b.HasBaseType("WellaLio.Storage.Indexing.DeploymentData");

                    b.HasDiscriminator()
                        .HasValue(1);
                });

            // Connected-device rows add cashier and receipt columns. They are nullable in the
            // table because cash-register rows leave them empty.
            modelBuilder.Entity("WellaLio.Storage.Indexing.DeploymentConnectedDeviceData", b =>
                {
                    b.HasBaseType("WellaLio.Storage.Indexing.DeploymentData");

                    b.Property<uint>("FiscalDeviceCashier")
                        .HasColumnName("FiscalDeviceCashier")
                        .HasColumnType("INTEGER");

                    b.Property<byte>("DeviceReceiptBody")
                        .HasColumnName("DeviceReceiptBody")
                        .HasColumnType("INTEGER");

                    b.Property<ushort>("DeviceReceiptLength")
                        .HasColumnName("DeviceReceiptLength")
                        .HasColumnType("INTEGER");

                    // These indexes belong to this subtype because they involve its own columns or
                    // receipt status. They match the SQL created at 85, 122 and 123.
                    b.HasIndex("DeviceParagonCertificateId", "DeviceReceiptStatus")
                        .IsUnique()
                        .HasName("connected_devices_paragon_status_uindex");

                    b.HasIndex("FiscalDeviceOrganization", "DeviceParagonCertificateId", "DeviceReceiptStatus", "DeviceSeed")
                        .IsUnique()
                        .HasName("connected_devices_organization_paragon_status_seed_uindex");

                    b.HasIndex("FiscalDeviceOrganization", "FiscalDeviceCashier", "DeviceReceiptBody", "DeviceReceiptLength", "SequentialNumber")
                        .IsUnique()
                        .HasName("connected_devices_receipt_uindex");

                    b.HasDiscriminator()
                        .HasValue(0);
                });

            // Remote requests are stored with Unknown equal to 1, and local requests at 522 with
            // 0.
            modelBuilder.Entity("WellaLio.Storage.Indexing.OnlineRegisterRequests.RemoteOnlineRegisterRequest", b =>
                {
                    b.HasBaseType("WellaLio.Storage.Indexing.OnlineRegisterRequests.OnlineRegisterRequest");

                    b.HasDiscriminator()
                        .HasValue(1);
                });

            modelBuilder.Entity("WellaLio.Storage.Indexing.OnlineRegisterRequests.LocalOnlineRegisterRequest", b =>
                {
                    b.HasBaseType("WellaLio.Storage.Indexing.OnlineRegisterRequests.OnlineRegisterRequest");

                    b.HasDiscriminator()
                        .HasValue(0);
                });

            // A required one-to-one link: each request's RequestUUID must match some
            // DeploymentData UUID. Restrict blocks deleting a deployment that a request still
            // uses, in line with the foreign key built at 147.
            modelBuilder.Entity("WellaLio.Storage.Indexing.OnlineRegisterRequests.OnlineRegisterRequest", b =>
                {
                    b.HasOne("WellaLio.Storage.Indexing.DeploymentData", "Request")
                        .WithOne("RegisteredDeployment")
                        .HasForeignKey("WellaLio.Storage.Indexing.OnlineRegisterRequests.OnlineRegisterRequest", "RequestUUID")
                        .HasPrincipalKey("WellaLio.Storage.Indexing.DeploymentData", "UUID")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();
                });
#pragma warning restore 612, 618
        }
    }
}
