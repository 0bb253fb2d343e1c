/*
 * Replaces an index on the Requests table during a schema upgrade by dropping the old named index
 * and then creating, through raw SQL, a unique index that also covers SendingCount.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

namespace WellaLio.Storage.Indexing.Migrations
{
    internal partial class ModifyRequestOrpOriginUuidIsProcessedAddressIndex : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A null builder throws here, before any schema change runs.
            if (migrationBuilder == null)
            {
                throw new ArgumentNullException(nameof(migrationBuilder));
            }

            migrationBuilder.DropIndex(
                name: "RequestOrpOriginUuidIsProcessedAddress",
                table: "Requests");

            // Creation fails if existing rows repeat the same five-column key, because the index
            // is unique.
            migrationBuilder.Sql(@"CREATE UNIQUE INDEX RequestOrpOriginUuidIsProcessedSendingCountAddress ON Requests (ORP, OriginUUID, IsProcessed, SendingCount DESC, Address ASC);");
        }
    }
}
