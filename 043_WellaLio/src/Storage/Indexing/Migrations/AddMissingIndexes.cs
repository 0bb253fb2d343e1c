/*
 * Rebuilds the Requests table so that it has a named primary key, a unique UUID key and a
 * restricting foreign key to Registrations, then adds the indexes the target model declares on the
 * other indexing tables. SQLite cannot add such constraints to an existing table, so Up creates a
 * new table, copies the rows, swaps the tables and re-enables foreign key enforcement before it
 * indexes the rest.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace WellaLio.Storage.Indexing.Migrations
{
    internal partial class AddMissingIndexes : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "ef_Requests",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Address = table.Column<uint>(type: "INTEGER", nullable: false),
                    BlocksCount = table.Column<uint>(type: "INTEGER", nullable: false),
                    Date = table.Column<long>(type: "INTEGER", nullable: false),
                    OriginUUID = table.Column<string>(type: "TEXT", maxLength: 36, nullable: false),
                    SendingCount = table.Column<uint>(type: "INTEGER", nullable: false),
                    UUID = table.Column<string>(type: "TEXT", maxLength: 36, nullable: false)
                },
                constraints: table =>
                {
                    // Named RequestId to match the key name the target model gives Requests.
                    table.PrimaryKey("RequestId", x => x.Id);
                    // Responses.UUID references Requests.UUID in the model, and SQLite requires a
                    // referenced column to be unique.
                    table.UniqueConstraint("AK_Requests_UUID", x => x.UUID);
                    // Restrict blocks deleting a registration while requests still point at its
                    // OriginUUID.
                    table.ForeignKey(
                        name: "FK_Requests_Registrations_OriginUUID",
                        column: x => x.OriginUUID,
                        principalTable: "Registrations",
                        principalColumn: "OriginUUID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Id is copied along with the other columns, so existing rows keep their keys in the
            // rebuilt table.
            migrationBuilder.Sql("INSERT INTO ef_Requests (Id, Date, Address, BlocksCount, UUID, SendingCount, OriginUUID) SELECT Id, Date, Address, BlocksCount, UUID, SendingCount, OriginUUID FROM Requests;");
            migrationBuilder.Sql("PRAGMA foreign_keys = OFF;", true);

            migrationBuilder.DropTable(name: "Requests");
            
            // After the rename, anything that refers to Requests by name reaches the rebuilt
            // table.
            migrationBuilder.RenameTable(
                name: "ef_Requests",
                newName: "Requests");

            // The indexes are created after the rename so that they belong to the table under its
            // final name.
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

            migrationBuilder.CreateIndex(
                name: "RequestSendingCount",
                table: "Requests",
                columns: new[] {"OriginUUID", "SendingCount"},
                unique: true);

            // Checks the rebuilt table's references while enforcement is still off, before it is
            // turned back on.
            migrationBuilder.Sql("PRAGMA foreign_key_check(Requests);", true);
            migrationBuilder.Sql("PRAGMA foreign_keys = ON;", true);

            // These tables need no rebuild, so they only get new indexes.
            migrationBuilder.CreateIndex(
                name: "UnknownAddress",
                table: "Unknowns",
                column: "Address");

            // A unique index cannot be built while duplicates exist, so two Responses rows with
            // the same UUID and IsProcessed would make this step fail.
            migrationBuilder.CreateIndex(
                name: "ResponseIsProcessed",
                table: "Responses",
                columns: new[] { "UUID", "IsProcessed" },
                unique: true);

            migrationBuilder.CreateIndex(
                name: "RegistrationOriginUuid",
                table: "Registrations",
                column: "OriginUUID",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IdentityAddress",
                table: "Identities",
                column: "Address");

            migrationBuilder.CreateIndex(
                name: "CertificateAddress",
                table: "Certificates",
                column: "Address");

            migrationBuilder.CreateIndex(
                name: "BackupAddress",
                table: "Backups",
                column: "Address");
        }
    }
}
