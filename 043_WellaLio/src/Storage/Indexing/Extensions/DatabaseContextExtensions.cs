/*
 * Checks a registration request or response against rows already stored, using one raw SQLite
 * query each, mapped onto a result type through Set<T>().FromSqlRaw. The request query is
 * assembled from fragments. Which subqueries and comparisons appear depends on whether the entry
 * has an ExternalId and whether it is a receipt, and each SQL parameter is added only where its
 * text uses it. The response query is fixed and falls back to a not-found result when no row
 * matches.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Storage.Indexing.Extensions
{
    internal static class DatabaseContextExtensions
    {
        /// <summary>
        /// Returns one row of flags: whether identifiers clash with other stored requests, and, if
        /// this is a retry of a stored request, which fields match the latest attempt.
        /// </summary>
        public static async Task<RegistrationRequestEntryValidationResult>
            ValidateAsync(this DatabaseContext self,
                          RegistrationRequestEntry requestEntry,
                          CancellationToken cancellationToken)
        {
            if (requestEntry is null)
            {
                throw new ArgumentNullException(nameof(requestEntry));
            }

            // Each EXISTS subquery yields one row with one column, and the JOINs have no
            // condition, so the outer SELECT has exactly one row. COALESCE covers a missing
            // earlier attempt: Equal flags default to false and ValidRetry flags default to true,
            // so a first submission passes the retry rules.
            var sql = @"SELECT
                      DuplicateOriginUUID,
                      DuplicateInternalId,
                      DuplicateExternalId,
                      DuplicateReceiptNumberId,
                      COALESCE(IsRetryRequest, FALSE) AS IsRetryRequest,
                      COALESCE(EqualAddress, FALSE) AS EqualAddress,
                      COALESCE(EqualBlocksCount, FALSE) AS EqualBlocksCount,
                      COALESCE(EqualDate, FALSE) AS EqualDate,
                      COALESCE(EqualType, FALSE) AS EqualType,
                      COALESCE(EqualInternalId, FALSE) AS EqualInternalId,
                      COALESCE(EqualExternalId, FALSE) AS EqualExternalId,
                      COALESCE(EqualUUID, FALSE) AS EqualUUID,
                      COALESCE(EqualSendingCount, FALSE) AS EqualSendingCount,
                      COALESCE(EqualReceiptNumber, FALSE) AS EqualReceiptNumber,
                      COALESCE(EqualReceiptNumberMonth, FALSE) AS EqualReceiptNumberMonth,
                      COALESCE(EqualReceiptNumberYear, FALSE) AS EqualReceiptNumberYear,
                      COALESCE(ValidRetrySendingCount, TRUE) AS ValidRetrySendingCount,
                      COALESCE(ValidRetryIsProcessed, TRUE) AS ValidRetryIsProcessed
                      FROM (SELECT EXISTS (SELECT Id FROM Requests WHERE ORP <> @orp AND OriginUUID = @originUuid LIMIT 1) AS DuplicateOriginUUID)
                      JOIN (SELECT EXISTS (SELECT * FROM Requests WHERE ORP = @orp AND InternalId = @internalId AND OriginUUID <> @originUuid LIMIT 1) AS DuplicateInternalId) ";

            var parameters = new List<SqliteParameter>
            {
                new SqliteParameter("@orp", requestEntry.CashRegisterCode),
                new SqliteParameter("@internalId", requestEntry.InternalId),
                new SqliteParameter("@originUuid", requestEntry.OriginUUID),
            };

            // Without an ExternalId the duplicate flag is the constant false and @externalId is
            // never created, so no SQL text may refer to it.
            if (requestEntry.ExternalId is not null)
            {
                sql += "JOIN (SELECT EXISTS (SELECT Id FROM Requests WHERE ORP = @orp AND ExternalId = @externalId AND OriginUUID <> @originUuid LIMIT 1) AS DuplicateExternalId) ";
            }
            else
            {
                sql += " JOIN (SELECT FALSE AS DuplicateExternalId) ";
            }

            if (requestEntry is ReceiptRegistrationRequestEntry receiptRequestEntry)
            {
                // Receipt numbers clash when number, month and year all match on the same cash
                // register under a different OriginUUID.
                sql += "JOIN (SELECT EXISTS(SELECT Id FROM Requests WHERE ORP = @orp AND ReceiptNumber = @receiptNumber AND ReceiptNumberMonth = @receiptNumberMonth AND ReceiptNumberYear = @receiptNumberYear AND OriginUUID <> @originUuid LIMIT 1) AS DuplicateReceiptNumberId) ";
                parameters.Add(new SqliteParameter("@receiptNumber", receiptRequestEntry.ReceiptNumber));
                parameters.Add(new SqliteParameter("@receiptNumberMonth", receiptRequestEntry.ReceiptNumberMonth));
                parameters.Add(new SqliteParameter("@receiptNumberYear", receiptRequestEntry.ReceiptNumberYear));
            }
            else
            {
                sql += " JOIN (SELECT FALSE AS DuplicateReceiptNumberId) ";
            }

            // Chooses between comparing the stored receipt columns with the parameters and, for
            // non-receipt types, requiring those columns to be NULL.
            bool isReceipt = requestEntry.Type == Core.Data.RegistrationType.Receipt;

            // LEFT JOIN to the stored attempt with the highest SendingCount for this cash register
            // and OriginUUID; IsRetryRequest is set only when such a row exists. A retry needs a
            // strictly larger count: with 2 stored, a new 3 gives true and a new 2 gives false.
            // ValidRetryIsProcessed is true only while that attempt's IsProcessed is not 1.
            sql += @"LEFT JOIN (SELECT
                   TRUE AS IsRetryRequest,
                   Address = @address AS EqualAddress,
                   BlocksCount = @blocksCount AS EqualBlocksCount,
                   Date = @date AS EqualDate,
                   Type = @type AS EqualType,
                   InternalId = @internalId AS EqualInternalId,
                   ExternalId " + (requestEntry.ExternalId != null ? "= @externalId" : "IS NULL") + @" AS EqualExternalId,
                   UUID = @uuid AS EqualUUID,
                   SendingCount = @sendingCount AS EqualSendingCount,
                   ReceiptNumber " + (isReceipt ? "= @receiptNumber" : "IS NULL") + @" AS EqualReceiptNumber,
                   ReceiptNumberMonth " + (isReceipt ? "= @receiptNumberMonth" : "IS NULL") + @" AS EqualReceiptNumberMonth,
                   ReceiptNumberYear " + (isReceipt ? "= @receiptNumberYear" : "IS NULL") + @" AS EqualReceiptNumberYear,
                   SendingCount < @sendingCount AS ValidRetrySendingCount,
                   IsProcessed != 1 AS ValidRetryIsProcessed
                   FROM Requests WHERE ORP = @orp AND OriginUUID = @originUuid ORDER BY SendingCount DESC LIMIT 1)";

            parameters.Add(new SqliteParameter("@address", requestEntry.Address));
            parameters.Add(new SqliteParameter("@blocksCount", requestEntry.BlocksCount));
            parameters.Add(new SqliteParameter("@date", requestEntry.Date));
            parameters.Add(new SqliteParameter("@type", requestEntry.Type));

            if (requestEntry.ExternalId is not null)
            {
                parameters.Add(new SqliteParameter("@externalId", requestEntry.ExternalId));
            }

            parameters.Add(new SqliteParameter("@uuid", requestEntry.UUID));
            parameters.Add(new SqliteParameter("@sendingCount", requestEntry.SendingCount));

            // Because the cross joins always produce a row, FirstAsync always has a row to return.
            return await self.Set<RegistrationRequestEntryValidationResult>()
                             .FromSqlRaw(sql, parameters.ToArray())
                             .FirstAsync(cancellationToken)
                             .ConfigureAwait(false);
        }

        /// <summary>
        /// Looks up a stored response with the same RequestUUID and reports which of its fields
        /// equal the new one.
        /// </summary>
        public static async Task<RegistrationResponseEntryValidationResult>
            ValidateAsync(this DatabaseContext self,
                          RegistrationResponseEntry responseEntry,
                          CancellationToken cancellationToken)
        {
            if (responseEntry is null)
            {
                throw new ArgumentNullException(nameof(responseEntry));
            }

            // No matching RequestUUID means no row, so ExistsWithRequestUUID is true whenever a
            // row comes back.
            var sql = @"SELECT
                      TRUE AS ExistsWithRequestUUID,
                      Address = @address AS EqualAddress,
                      BlocksCount = @blocksCount AS EqualBlocksCount,
                      Date = @date AS EqualDate,
                      Type = @type AS EqualType,
                      IsProcessed = @isProcessed AS EqualIsProcessed
                      FROM Responses WHERE RequestUUID = @requestUuid
                      LIMIT 1";

            var parameters = new[]
            {
                new SqliteParameter("@address", responseEntry.Address),
                new SqliteParameter("@blocksCount", responseEntry.BlocksCount),
                new SqliteParameter("@date", responseEntry.Date),
                new SqliteParameter("@type", responseEntry.Type),
                new SqliteParameter("@isProcessed", responseEntry.IsProcessed),
                new SqliteParameter("@requestUuid", responseEntry.RequestUUID),
            };

            // With LIMIT 1, SingleOrDefaultAsync sees at most one row; an empty result becomes a
            // result with ExistsWithRequestUUID false and the other flags at their defaults.
            return await self.Set<RegistrationResponseEntryValidationResult>()
                            .FromSqlRaw(sql, parameters)
                            .SingleOrDefaultAsync(cancellationToken).ConfigureAwait(false) ??
                   new RegistrationResponseEntryValidationResult { ExistsWithRequestUUID = false };
        }
    }
}
