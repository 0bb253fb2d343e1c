/*
 * Upgrades the SQLite index database in a single Up step. It first trims the Backups,
 * Certificates, Identities and Unknowns tables to one row per Address so that each can carry a
 * unique Address index. It then folds the Registrations table's columns into rebuilt request and
 * response tables. Those tables are filled as ef_Requests and ef_Responses, given their indexes,
 * and swapped in under the old names while foreign key enforcement is off. Order matters
 * throughout: duplicates go before unique indexes are made, old index names are dropped before
 * reuse, and ef_Requests exists before ef_Responses points its foreign key at it.
 */
#nullable disable

using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Migrations;

namespace WellaLio.Storage.Indexing.Migrations
{
    [DbContext(typeof(DatabaseContext))]
    [Migration("20200924092020_RemoveRegistrationTable")]
    partial class RemoveRegistrationTable : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            if (migrationBuilder is null)
            {
                throw new ArgumentNullException(nameof(migrationBuilder));
            }

            // Update Backup table to have unique index
            migrationBuilder.DropIndex("BackupAddress");
            // GROUP BY Address yields one Id per distinct Address, so every other row sharing that
            // Address is deleted. With Ids 1 and 2 at Address 10 and Id 3 at Address 20, one of 1
            // or 2 is removed and 3 stays.
            migrationBuilder.Sql(@"DELETE FROM Backups WHERE Id NOT IN (SELECT Id FROM Backups GROUP BY Address);");
            // This must follow the delete, because creating a unique index fails while duplicate
            // Addresses remain. The same delete-then-index pair repeats for the three tables
            // below.
            migrationBuilder.Sql(@"CREATE UNIQUE INDEX BackupAddress ON Backups (Address DESC);");

            // Update Certificate table to have unique index
            migrationBuilder.DropIndex("CertificateAddress");
            migrationBuilder.Sql(@"DELETE FROM Certificates WHERE Id NOT IN (SELECT Id FROM Certificates GROUP BY Address);");
            migrationBuilder.Sql(@"CREATE UNIQUE INDEX CertificateAddress ON Certificates (Address DESC);");

            // Update Identity table to have unique index
            migrationBuilder.DropIndex("IdentityAddress");
            migrationBuilder.Sql(@"DELETE FROM Identities WHERE Id NOT IN (SELECT Id FROM Identities GROUP BY Address);");
            migrationBuilder.Sql(@"CREATE UNIQUE INDEX IdentityAddress ON Identities (Address DESC);");

            // Update Unknown table to have unique index
            migrationBuilder.DropIndex("UnknownAddress");
            migrationBuilder.Sql(@"DELETE FROM Unknowns WHERE Id NOT IN (SELECT Id FROM Unknowns GROUP BY Address);");
            migrationBuilder.Sql(@"CREATE UNIQUE INDEX UnknownAddress ON Unknowns (Address DESC);");

            // Create temporary tables:
            //  -> ef_Requests: merge of Request and Registration tables.
            //  -> ef_Responses: merge of Response and Registration tables.
            migrationBuilder.CreateTable(
                name: "ef_Requests",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Address = table.Column<uint>(nullable: false),
                    BlocksCount = table.Column<uint>(nullable: false),
                    Date = table.Column<long>(nullable: false),
                    ORP = table.Column<string>(maxLength: 17, nullable: false),
                    Type = table.Column<int>(nullable: false),
                    InternalId = table.Column<string>(maxLength: 36, nullable: true),
                    ExternalId = table.Column<string>(maxLength: 40, nullable: true),
                    UUID = table.Column<string>(maxLength: 36, nullable: false),
                    OriginUUID = table.Column<string>(maxLength: 36, nullable: false),
                    SendingCount = table.Column<uint>(nullable: false),
                    IsProcessed = table.Column<bool>(nullable: true),
                    ReceiptNumber = table.Column<uint>(nullable: true),
                    ReceiptNumberMonth = table.Column<byte>(nullable: true),
                    ReceiptNumberYear = table.Column<ushort>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("RequestId", x => x.Id);
                    // The unique constraint on UUID is what lets ef_Responses use UUID as the
                    // principal column of its foreign key, matching the model's
                    // request-to-response link by UUID.
                    table.UniqueConstraint("AK_Requests_UUID", x => x.UUID);
                });

            // Each request is copied with its old Id. ORP, Type, InternalId, ExternalId,
            // OriginUUID and the receipt fields come from the Registrations row with the same
            // OriginUUID, so the inner join leaves out requests with no such row. IsProcessed
            // comes from the response with the same UUID and stays null when there is none.
            migrationBuilder.Sql(@"INSERT INTO ef_Requests (Id, Address, BlocksCount, Date, ORP, Type, InternalId, ExternalId, UUID, OriginUUID, SendingCount, IsProcessed, ReceiptNumber, ReceiptNumberMonth, ReceiptNumberYear) SELECT req.Id, req.Address, req.BlocksCount, req.Date, reg.ORP, reg.Type, reg.InternalId, reg.ExternalId, req.UUID, reg.OriginUUID, req.SendingCount, res.IsProcessed, reg.ReceiptNumber, reg.ReceiptNumberMonth, reg.ReceiptNumberYear FROM Requests as req INNER JOIN Registrations as reg on req.OriginUUID = reg.OriginUUID LEFT JOIN Responses as res on req.UUID = res.UUID;");

            // SQLite treats NULLs as distinct in unique indexes, so requests with no response
            // (IsProcessed null) never clash here. Only one request per OriginUUID can hold each
            // non-null IsProcessed value.
            migrationBuilder.CreateIndex("RequestOriginUuidIsProcessed", "ef_Requests", new[] { "OriginUUID", "IsProcessed" }, unique: true);
            migrationBuilder.Sql(@"CREATE UNIQUE INDEX RequestOrpOriginUuidIsProcessedAddress ON ef_Requests (ORP, OriginUUID, IsProcessed, Address ASC);");
            // Location requests get null receipt fields from the copy, and because NULLs are
            // distinct they do not collide in this index.
            migrationBuilder.Sql(@"CREATE UNIQUE INDEX RequestOrpReceiptNumberMonthYearSendingCount ON ef_Requests (ORP, ReceiptNumber DESC, ReceiptNumberMonth DESC, ReceiptNumberYear DESC, SendingCount DESC);");

            // Following unique indexes were carried over from the old Registration table.
            migrationBuilder.DropIndex("RequestAddress");
            migrationBuilder.DropIndex("RequestDate");
            migrationBuilder.DropIndex("RequestSendingCount");
            migrationBuilder.DropIndex("RequestUuid");
            // This reuses a name dropped just above. SQLite index names are shared across the
            // whole database, so the drop has to come first or the create fails.
            migrationBuilder.Sql(@"CREATE UNIQUE INDEX RequestAddress ON ef_Requests (Address DESC);");
            migrationBuilder.CreateIndex("RequestUuid", "ef_Requests", "UUID", unique: true);
            migrationBuilder.Sql(@"CREATE UNIQUE INDEX RequestOrpExternalIdSendingCount ON ef_Requests (ORP, ExternalId, SendingCount DESC);");
            migrationBuilder.Sql(@"CREATE UNIQUE INDEX RequestOrpInternalIdSendingCount ON ef_Requests (ORP, InternalId, SendingCount DESC); ");
            migrationBuilder.Sql(@"CREATE UNIQUE INDEX RequestOriginUuidSendingCount ON ef_Requests (OriginUUID, SendingCount DESC);");
            migrationBuilder.Sql(@"CREATE UNIQUE INDEX RequestOrpTypeAddress ON ef_Requests (ORP, Type ASC, Address DESC);");

            migrationBuilder.CreateTable(
                name: "ef_Responses",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Address = table.Column<uint>(nullable: false),
                    BlocksCount = table.Column<uint>(nullable: false),
                    Date = table.Column<long>(nullable: false),
                    ORP = table.Column<string>(maxLength: 17, nullable: false),
                    Type = table.Column<int>(nullable: false),
                    RequestUUID = table.Column<string>(maxLength: 36, nullable: false),
                    IsProcessed = table.Column<bool>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("ResponseId", x => x.Id);
                    // Restrict stops a request from being deleted while a response still refers to
                    // its UUID.
                    table.ForeignKey(
                        name: "FK_Responses_Requests_RequestUUID",
                        column: x => x.RequestUUID,
                        principalTable: "ef_Requests",
                        principalColumn: "UUID",
                        onDelete: ReferentialAction.Restrict);
                });

            // A response is copied only when both its request and that request's registration
            // exist. RequestUUID takes the old res.UUID, the key the join used. A null IsProcessed
            // becomes 0 because the new column is not nullable.
            migrationBuilder.Sql(@"INSERT INTO ef_Responses (Id, Address, BlocksCount, Date, ORP, Type, RequestUUID, IsProcessed) SELECT res.Id, res.Address, res.BlocksCount, res.Date, reg.ORP, reg.Type, res.UUID, COALESCE(res.IsProcessed, 0) FROM Responses as res INNER JOIN Requests as req on res.UUID = req.UUID INNER JOIN Registrations as reg on req.OriginUUID = reg.OriginUUID; ");

            // These names are freed so they can be recreated on ef_Responses just below.
            migrationBuilder.DropIndex("ResponseAddress");
            migrationBuilder.DropIndex("ResponseDate");
            migrationBuilder.DropIndex("ResponseIsProcessed");
            migrationBuilder.DropIndex("ResponseUuid");
            migrationBuilder.Sql(@"CREATE UNIQUE INDEX ResponseAddress ON ef_Responses (Address DESC);");
            migrationBuilder.CreateIndex("ResponseRequestUuid", "ef_Responses", "RequestUUID", unique: true);
            migrationBuilder.Sql(@"CREATE UNIQUE INDEX ResponseOrpTypeAddress ON ef_Responses (ORP, Type ASC, Address DESC);");

            // Replace old tables with new ones
            migrationBuilder.Sql(@"PRAGMA foreign_keys = OFF;", suppressTransaction: true);

            // With enforcement off, the old tables can be dropped and replaced without references
            // between them blocking the drops.
            migrationBuilder.DropTable("Registrations");
            migrationBuilder.DropTable("Requests");
            // The rename gives ef_Requests the old name, and its indexes go with it.
            migrationBuilder.RenameTable("ef_Requests", newName: "Requests");

            migrationBuilder.DropTable("Responses");
            migrationBuilder.RenameTable("ef_Responses", newName: "Responses");

            // This reports any row whose foreign key has no matching parent, such as a response
            // whose RequestUUID is missing from the new Requests.
            migrationBuilder.Sql(@"PRAGMA foreign_key_check(Requests);", suppressTransaction: true);
            migrationBuilder.Sql(@"PRAGMA foreign_key_check(Responses);", suppressTransaction: true);
            migrationBuilder.Sql(@"PRAGMA foreign_keys = ON;", suppressTransaction: true);
        }
    }
}
