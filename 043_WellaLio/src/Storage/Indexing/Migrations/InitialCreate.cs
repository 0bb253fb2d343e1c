/*
 * Creates the indexing database's SQLite schema and removes it again. Up builds seven tables, each
 * keyed by an autoincrement integer Id, and then adds the secondary indexes; Down drops the same
 * seven tables. Only three tables are linked, through foreign keys that run Registrations to
 * Requests to Responses, so creation goes parent first and dropping goes child first. Backups,
 * Certificates, Identities and Unknowns stand alone and can sit anywhere in either order.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using WellaLio.Storage.Indexing.Domain;

namespace WellaLio.Storage.Indexing.Migrations
{
    [DbContext(typeof(DatabaseContext))]
    [Migration("20200629124231_InitialCreate")]
    internal partial class InitialCreate : Migration
    {
        /// <summary>
        /// Creates all tables first, with their keys and foreign keys, and adds indexes only
        /// afterwards, because each index needs its table to exist.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Rejects a null builder before any operation is recorded, so a bad call adds no
            // schema changes at all.
            if (migrationBuilder == null)
            {
                throw new ArgumentNullException(nameof(migrationBuilder));
            }

            // Backups, Certificates and Identities store an Address, a block count and a Date held
            // as a long. Their only index is the primary key.
            migrationBuilder.CreateTable(
                name: "Backups",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Address = table.Column<uint>(nullable: false),
                    BlocksCount = table.Column<uint>(nullable: false),
                    Date = table.Column<long>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Backups", x => x.Id);
                });

            // ORP is required text of at most 17 characters, the same width used in Registrations.
            migrationBuilder.CreateTable(
                name: "Certificates",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Address = table.Column<uint>(nullable: false),
                    BlocksCount = table.Column<uint>(nullable: false),
                    Date = table.Column<long>(nullable: false),
                    ORP = table.Column<string>(maxLength: 17, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Certificates", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "Identities",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Address = table.Column<uint>(nullable: false),
                    BlocksCount = table.Column<uint>(nullable: false),
                    Date = table.Column<long>(nullable: false),
                    ORP = table.Column<string>(maxLength: 17, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Identities", x => x.Id);
                });

            // One table holds every registration kind, told apart by Type: 0 marks receipt rows
            // and 1 marks location rows in the model. The receipt-number columns are nullable
            // because only receipt rows fill them.
            migrationBuilder.CreateTable(
                name: "Registrations",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Type = table.Column<int>(nullable: false),
                    ORP = table.Column<string>(maxLength: 17, nullable: false),
                    OriginUUID = table.Column<string>(maxLength: 36, nullable: false),
                    InternalId = table.Column<string>(maxLength: 36, nullable: true),
                    ExternalId = table.Column<string>(maxLength: 40, nullable: true),
                    ReceiptNumber = table.Column<uint>(nullable: true),
                    ReceiptNumberMonth = table.Column<byte>(nullable: true),
                    ReceiptNumberYear = table.Column<ushort>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("RegistrationId", x => x.Id);
                    // Makes OriginUUID unique. The Requests foreign key points at this column
                    // rather than at Id, and SQLite accepts a parent column only when a unique key
                    // or index backs it.
                    table.UniqueConstraint("AK_Registrations_OriginUUID", x => x.OriginUUID);
                });

            // Unknowns keeps only Address and BlocksCount and has no Date.
            migrationBuilder.CreateTable(
                name: "Unknowns",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Address = table.Column<uint>(nullable: false),
                    BlocksCount = table.Column<uint>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Unknowns", x => x.Id);
                });

            // Must come after Registrations, because its foreign key names that table.
            migrationBuilder.CreateTable(
                name: "Requests",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Address = table.Column<uint>(nullable: false),
                    BlocksCount = table.Column<uint>(nullable: false),
                    Date = table.Column<long>(nullable: false),
                    OriginUUID = table.Column<string>(maxLength: 36, nullable: false),
                    SendingCount = table.Column<uint>(nullable: false),
                    UUID = table.Column<string>(maxLength: 36, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("RequestId", x => x.Id);
                    // The unique UUID is the parent column that Responses references.
                    table.UniqueConstraint("AK_Requests_UUID", x => x.UUID);
                    // Cascade: deleting a registration also deletes every request that carries its
                    // OriginUUID.
                    table.ForeignKey(
                        name: "RegistrationOriginUuid",
                        column: x => x.OriginUUID,
                        principalTable: "Registrations",
                        principalColumn: "OriginUUID",
                        onDelete: ReferentialAction.Cascade);
                });

            // Each response belongs to exactly one request, matched on UUID. IsProcessed is a
            // nullable bool stored as an integer, so it can be null, false or true.
            migrationBuilder.CreateTable(
                name: "Responses",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Address = table.Column<uint>(nullable: false),
                    BlocksCount = table.Column<uint>(nullable: false),
                    Date = table.Column<long>(nullable: false),
                    UUID = table.Column<string>(maxLength: 36, nullable: false),
                    IsProcessed = table.Column<bool>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("ResponseId", x => x.Id);
                    // Restrict: a request that has a response cannot be deleted while the response
                    // exists. Deleting its registration, which would cascade to that request,
                    // therefore fails as well.
                    table.ForeignKey(
                        name: "FK_Responses_Requests_UUID",
                        column: x => x.UUID,
                        principalTable: "Requests",
                        principalColumn: "UUID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Unique across ORP, year, month and number. SQLite treats NULLs as distinct in a
            // unique index, so location rows, whose receipt columns are null, never clash.
            // Example: two receipts numbered 5 in month 3 of the same year on one ORP are
            // rejected, but number 5 in month 4 is accepted.
            migrationBuilder.CreateIndex(
                name: "RegistrationReceiptNumber",
                table: "Registrations",
                columns: new[] { "ORP", "ReceiptNumberYear", "ReceiptNumberMonth", "ReceiptNumber" },
                unique: true);

            // Supports lookups by ORP alone. Each of the unique Registrations indexes also starts
            // with ORP.
            migrationBuilder.CreateIndex(
                name: "RegistrationOrp",
                table: "Registrations",
                column: "ORP");

            // ExternalId, and InternalId in the next index, must each be unique within one ORP.
            // Rows where either value is null never conflict with each other.
            migrationBuilder.CreateIndex(
                name: "RegistrationExternalId",
                table: "Registrations",
                columns: new[] { "ORP", "ExternalId" },
                unique: true);

            migrationBuilder.CreateIndex(
                name: "RegistrationInternalId",
                table: "Registrations",
                columns: new[] { "ORP", "InternalId" },
                unique: true);

            // Within Requests, and within Responses further down, no two rows may share an
            // Address. Date is indexed in both tables but may repeat.
            migrationBuilder.CreateIndex(
                name: "RequestAddress",
                table: "Requests",
                column: "Address",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "RequestDate",
                table: "Requests",
                column: "Date");

            migrationBuilder.CreateIndex(
                name: "RequestUuid",
                table: "Requests",
                column: "UUID",
                unique: true);

            // Allows one request per OriginUUID and SendingCount pair. A second request for the
            // same registration needs a different count, for example 1 and then 2; reusing 1 is
            // rejected.
            migrationBuilder.CreateIndex(
                name: "RequestSendingCountOriginUuid",
                table: "Requests",
                columns: new[] { "OriginUUID", "SendingCount" },
                unique: true);

            migrationBuilder.CreateIndex(
                name: "ResponseAddress",
                table: "Responses",
                column: "Address",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "ResponseDate",
                table: "Responses",
                column: "Date");

            migrationBuilder.CreateIndex(
                name: "ResponseUuid",
                table: "Responses",
                column: "UUID",
                unique: true);
        }

        /// <summary>
        /// Removes every table that Up created, so applying Up again starts from an empty schema.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            if (migrationBuilder == null)
            {
                throw new ArgumentNullException(nameof(migrationBuilder));
            }

            migrationBuilder.DropTable(
                name: "Backups");

            migrationBuilder.DropTable(
                name: "Certificates");

            migrationBuilder.DropTable(
                name: "Identities");

            // Drops Responses before Requests, and Requests before Registrations, the reverse of
            // the foreign-key links. No table is dropped while another table still references it.
            migrationBuilder.DropTable(
                name: "Responses");

            migrationBuilder.DropTable(
                name: "Unknowns");

            migrationBuilder.DropTable(
                name: "Requests");

            migrationBuilder.DropTable(
                name: "Registrations");
        }
    }
}
