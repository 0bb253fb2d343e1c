/*
 * Checks a registration request or response entry against rows already stored, using two extension
 * methods on DatabaseContext. Each method builds one raw SQLite query, binds values from the entry
 * as named parameters and maps the result row onto a validation result type through EF Core's
 * FromSqlRaw. The request check returns counts of stored entries at the same address and cash
 * register that share or differ in single fields. The response check looks for one stored response
 * that matches on six fields. Column aliases and parameter names come from nameof, so renaming a
 * property changes the SQL text, which must still match the table columns and the result type's
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using App.Printing.Storage;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using WellaLio.Storage.Indexing.Entities;
using Replies;

namespace WellaLio.Storage.Indexing;

/// <summary>
/// Holds query-only helpers: neither method writes to the context, and each reads only the context
/// and the entry passed in.
/// </summary>
internal static class DatabaseContextExtensions
{
	/// <summary>
	/// Builds a three-part query: a derived table of stored rows related to the entry, a one-row
	/// subquery a left-joined to it, and a one-row aggregate subquery b whose columns alone are
	/// selected. Each count in b filters on Address and CashRegisterCode, except the cross-register
	/// count, which looks for the same InternalId and OriginUUID at another address or register.
	/// Example: if the entry has InternalId 7 and OriginUUID U at address A and register R, and two
	/// stored rows at A and R share those values,
	/// NumberOfRegistrationRequestsWithDifferentRequestUUID is 2, because that count matches
	/// InternalId and OriginUUID and not the request's own UUID.
	/// </summary>
	public static async Task<RegistrationRequestEntryValidationResult> ValidateAsync(this DatabaseContext self, RegistrationBase requestEntry, CancellationToken cancellationToken)
	{
		// Fails before any SQL is built, since every parameter below reads from the entry.
		if (requestEntry is null) {
			throw new ArgumentNullException(nameof(requestEntry));
		}

		// language=SQL
		var sql = $"SELECT b.{nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentRequestUUID)}, " +
		          $"       b.{nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentExternalId)}, " +
		          $"       b.{nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentInternalId)}, " +
		          $"       b.{nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentOriginUUID)}, " +
		          $"       b.{nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentReceiptNumber)}, " +
		          $"       b.{nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentReceiptNumberMonth)}, " +
		          $"       b.{nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentReceiptNumberYear)}, " +
		          $"       b.{nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentCashRegisterCodeAndAddress)}, " +
		          $"       b.{nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentBlocksCount)}, " +
		          $"       b.{nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentDate)}, " +
		          $"       b.{nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentType)}, " +
		          $"       b.{nameof(RegistrationRequestEntryValidationResult.NumberOfOtherRegistrationRequestsWithTheSameExternalId)}, " +
		          $"       b.{nameof(RegistrationRequestEntryValidationResult.NumberOfOtherRegistrationRequestsWithTheSameUUID)}, " +
		          $"       b.{nameof(RegistrationRequestEntryValidationResult.NumberOfOtherRegistrationRequestsWithTheSameSendingCount)} " +
		          $"FROM (SELECT * " +
		          $"      FROM {nameof(DatabaseContext.RegistrationRequestEntries)} " +
		          $"      WHERE {nameof(RegistrationBase.Address)} = @{nameof(RegistrationBase.Address)} AND " +
		          $"            {nameof(RegistrationBase.CashRegisterCode)} = @{nameof(RegistrationBase.CashRegisterCode)} AND " +
		          $"            (({nameof(RegistrationBase.InternalId)} = @{nameof(RegistrationBase.InternalId)} AND " +
		          $"              {nameof(RegistrationBase.OriginUUID)} = @{nameof(RegistrationBase.OriginUUID)}) ";

		// These four values feed the first derived table's filter, and the subqueries in b reuse
		// them by the same names. The first filter keeps a row when Address and CashRegisterCode
		// match and at least one alternative in the parenthesised OR chain holds. The first
		// alternative is the pair of InternalId and OriginUUID.
		var pars = new List<SqliteParameter> {
			new(nameof(RegistrationBase.Address), requestEntry.Address),
			new(nameof(RegistrationBase.CashRegisterCode), requestEntry.CashRegisterCode),
			new(nameof(RegistrationBase.InternalId), requestEntry.InternalId),
			new(nameof(RegistrationBase.OriginUUID), requestEntry.OriginUUID),
		};

		// Without an ExternalId the alternative becomes OR NULL. A NULL term never lets a row
		// through a WHERE clause, so only the other alternatives select rows, and the OR chain
		// stays well-formed either way.
		if (requestEntry.ExternalId != null) {
			// language=SQL
			sql += $"              OR {nameof(RegistrationBase.ExternalId)} = @{nameof(RegistrationBase.ExternalId)} ";
		} else {
			// language=SQL
			sql += $"              OR NULL ";
		}

		// Tests the runtime class, not the Type value. Because AND binds tighter than OR, the
		// three receipt equalities form one alternative: a stored row qualifies here only when
		// number, month and year all match.
		if (requestEntry is ReceiptRequestEntry other) {
			// language=SQL
			sql += $"              OR {nameof(ReceiptRequestEntry.ReceiptNumber)} = @{nameof(ReceiptRequestEntry.ReceiptNumber)} AND " +
			       $"                 {nameof(ReceiptRequestEntry.ReceiptNumberMonth)} = @{nameof(ReceiptRequestEntry.ReceiptNumberMonth)} AND " +
			       $"                 {nameof(ReceiptRequestEntry.ReceiptNumberYear)} = @{nameof(ReceiptRequestEntry.ReceiptNumberYear)} ";
			// The receipt parameters carry values only on this branch, because only ReceiptRequestEntry
			// carries these values. Other entries bind them to NULL below.
			pars.Add(new SqliteParameter(nameof(ReceiptRequestEntry.ReceiptNumber), other.ReceiptNumber));
			pars.Add(new SqliteParameter(nameof(ReceiptRequestEntry.ReceiptNumberMonth), other.ReceiptNumberMonth));
			pars.Add(new SqliteParameter(nameof(ReceiptRequestEntry.ReceiptNumberYear), other.ReceiptNumberYear));
		} else {
			// language=SQL
			sql += $"              OR NULL ";
			// The receipt-number counts in b reference these parameters for every entry. Bound to
			// NULL, each equality yields NULL, so those counts come out as 0 for entries that are
			// not ReceiptRequestEntry. The three receipt-number result columns come from the same
			// condition, so they always hold the same count.
			pars.Add(new SqliteParameter(nameof(ReceiptRequestEntry.ReceiptNumber), DBNull.Value));
			pars.Add(new SqliteParameter(nameof(ReceiptRequestEntry.ReceiptNumberMonth), DBNull.Value));
			pars.Add(new SqliteParameter(nameof(ReceiptRequestEntry.ReceiptNumberYear), DBNull.Value));
		}

		// Decided by the Type value, not by the class test above. It only chooses which columns of
		// subquery a are real table columns and which are the literal NULL.
		var isReceiptRequest = requestEntry.Type == RegistrationType.Receipt;
		// language=SQL
		sql +=
			$")) AS {nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentRequestUUID)} " +
			$"  LEFT OUTER JOIN (" +
			$"      SELECT {(requestEntry.ExternalId != null ? $"{nameof(RegistrationBase.ExternalId)}" : "NULL")} AS {nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentExternalId)}, " +
			$"             {(isReceiptRequest ? $"{nameof(RegistrationBase.InternalId)}" : "NULL")} AS {nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentInternalId)}, " +
			$"             {(isReceiptRequest ? $"{nameof(RegistrationBase.OriginUUID)}" : "NULL")} AS {nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentOriginUUID)}, " +
			$"             {(isReceiptRequest ? $"{nameof(ReceiptRequestEntry.ReceiptNumber)}" : "NULL")} AS {nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentReceiptNumber)}, " +
			$"             {nameof(ReceiptRequestEntry.ReceiptNumberMonth)} AS {nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentReceiptNumberMonth)}, " +
			$"             {nameof(ReceiptRequestEntry.ReceiptNumberYear)} AS {nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentReceiptNumberYear)}, " +
			$"             {nameof(RegistrationBase.BlocksCount)} AS {nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentBlocksCount)}, " +
			$"             {nameof(RegistrationBase.Date)} AS {nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentDate)}, " +
			$"             {nameof(RegistrationBase.Type)} AS {nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentType)} " +
			$"      FROM {nameof(DatabaseContext.RegistrationRequestEntries)} " +
			$"      WHERE Address = @Address AND " +
			$"            {nameof(RegistrationBase.CashRegisterCode)} = @CashRegisterCode AND " +
			$"            {nameof(RegistrationBase.ExternalId)} <> @{nameof(RegistrationBase.ExternalId)} " +
			$"      ORDER BY EntryResultRowId DESC " +
			$"  LIMIT 1) AS a " +
			$"JOIN (SELECT COALESCE((SELECT COUNT(*) " +
			$"                      FROM {nameof(DatabaseContext.RegistrationRequestEntries)} " +
			$"                      WHERE Address = @Address AND " +
			$"                            {nameof(RegistrationBase.CashRegisterCode)} = @CashRegisterCode AND " +
			$"                            {nameof(RegistrationBase.InternalId)} = @InternalId AND " +
			$"                            {nameof(RegistrationBase.OriginUUID)} = @OriginUUID), 0) AS {nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentRequestUUID)}, " +
			$"            COALESCE((SELECT COUNT(*) " +
			$"                      FROM {nameof(DatabaseContext.RegistrationRequestEntries)} " +
			$"                      WHERE Address = @Address AND " +
			$"                            {nameof(RegistrationBase.CashRegisterCode)} = @CashRegisterCode AND " +
			$"                            {nameof(RegistrationBase.ExternalId)} = @ExternalId), 0) AS {nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentExternalId)}, " +
			$"            COALESCE((SELECT COUNT(*) " +
			$"                      FROM {nameof(DatabaseContext.RegistrationRequestEntries)} " +
			$"                      WHERE Address = @Address AND " +
			$"                            {nameof(RegistrationBase.CashRegisterCode)} = @CashRegisterCode AND " +
			$"                            {nameof(RegistrationBase.InternalId)} = @InternalId), 0) AS {nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentInternalId)}, " +
			$"            COALESCE((SELECT COUNT(*) " +
			$"                      FROM {nameof(DatabaseContext.RegistrationRequestEntries)} " +
			$"                      WHERE Address = @Address AND " +
			$"                            {nameof(RegistrationBase.CashRegisterCode)} = @CashRegisterCode AND " +
			$"                            {nameof(RegistrationBase.OriginUUID)} = @OriginUUID), 0) AS {nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentOriginUUID)}, " +
			$"            COALESCE((SELECT COUNT(*) " +
			$"                      FROM {nameof(DatabaseContext.RegistrationRequestEntries)} " +
			$"                      WHERE Address = @Address AND " +
			$"                            {nameof(RegistrationBase.CashRegisterCode)} = @CashRegisterCode AND " +
			$"                            {nameof(ReceiptRequestEntry.ReceiptNumber)} = @ReceiptNumber AND " +
			$"                            {nameof(ReceiptRequestEntry.ReceiptNumberMonth)} = @ReceiptNumberMonth AND " +
			$"                            {nameof(ReceiptRequestEntry.ReceiptNumberYear)} = @ReceiptNumberYear), 0) AS {nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentReceiptNumber)}, " +
			$"            COALESCE((SELECT COUNT(*) " +
			$"                      FROM {nameof(DatabaseContext.RegistrationRequestEntries)} " +
			$"                      WHERE Address = @Address AND " +
			$"                            {nameof(RegistrationBase.CashRegisterCode)} = @CashRegisterCode AND " +
			$"                            {nameof(ReceiptRequestEntry.ReceiptNumber)} = @ReceiptNumber AND " +
			$"                            {nameof(ReceiptRequestEntry.ReceiptNumberMonth)} = @ReceiptNumberMonth AND " +
			$"                            {nameof(ReceiptRequestEntry.ReceiptNumberYear)} = @ReceiptNumberYear), 0) AS {nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentReceiptNumberMonth)}, " +
			$"            COALESCE((SELECT COUNT(*) " +
			$"                      FROM {nameof(DatabaseContext.RegistrationRequestEntries)} " +
			$"                      WHERE Address = @Address AND " +
			$"                            {nameof(RegistrationBase.CashRegisterCode)} = @CashRegisterCode AND " +
			$"                            {nameof(ReceiptRequestEntry.ReceiptNumber)} = @ReceiptNumber AND " +
			$"                            {nameof(ReceiptRequestEntry.ReceiptNumberMonth)} = @ReceiptNumberMonth AND " +
			$"                            {nameof(ReceiptRequestEntry.ReceiptNumberYear)} = @ReceiptNumberYear), 0) AS {nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentReceiptNumberYear)}, " +
			$"            COALESCE((SELECT COUNT(*) " +
			$"                      FROM {nameof(DatabaseContext.RegistrationRequestEntries)} " +
			$"                      WHERE {nameof(RegistrationBase.InternalId)} = @InternalId AND " +
			$"                            {nameof(RegistrationBase.OriginUUID)} = @OriginUUID AND " +
			$"                            ({nameof(RegistrationBase.Address)} <> @Address OR " +
			$"                             {nameof(RegistrationBase.CashRegisterCode)} <> @CashRegisterCode)), 0) AS {nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentCashRegisterCodeAndAddress)}, " +
			$"            COALESCE((SELECT COUNT(*) " +
			$"                      FROM {nameof(DatabaseContext.RegistrationRequestEntries)} " +
			$"                      WHERE Address = @Address AND " +
			$"                            {nameof(RegistrationBase.CashRegisterCode)} = @CashRegisterCode AND " +
			$"                            {nameof(RegistrationBase.BlocksCount)} <> @BlocksCount), 0) AS {nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentBlocksCount)}, " +
			$"            COALESCE((SELECT COUNT(*) " +
			$"                      FROM {nameof(DatabaseContext.RegistrationRequestEntries)} " +
			$"                      WHERE Address = @Address AND " +
			$"                            {nameof(RegistrationBase.CashRegisterCode)} = @CashRegisterCode AND " +
			$"                            {nameof(RegistrationBase.Date)} <> @Date), 0) AS {nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentDate)}, " +
			$"            COALESCE((SELECT COUNT(*) " +
			$"                      FROM {nameof(DatabaseContext.RegistrationRequestEntries)} " +
			$"                      WHERE Address = @Address AND " +
			$"                            {nameof(RegistrationBase.CashRegisterCode)} = @CashRegisterCode AND " +
			$"                            {nameof(RegistrationBase.Type)} <> @Type), 0) AS {nameof(RegistrationRequestEntryValidationResult.NumberOfRegistrationRequestsWithDifferentType)}, " +
			$"            COALESCE((SELECT COUNT(*) " +
			$"                      FROM {nameof(DatabaseContext.RegistrationRequestEntries)} " +
			$"                      WHERE Address = @Address AND " +
			$"                            {nameof(RegistrationBase.CashRegisterCode)} = @CashRegisterCode AND " +
			$"                            {nameof(RegistrationBase.ExternalId)} = @{nameof(RegistrationBase.ExternalId)} AND ROWID <> @EntryId), 0) AS {nameof(RegistrationRequestEntryValidationResult.NumberOfOtherRegistrationRequestsWithTheSameExternalId)}, " +
			$"            COALESCE((SELECT COUNT(*) " +
			$"                      FROM {nameof(DatabaseContext.RegistrationRequestEntries)} " +
			$"                      WHERE Address = @Address AND " +
			$"                            {nameof(RegistrationBase.CashRegisterCode)} = @CashRegisterCode AND " +
			$"                            {nameof(RegistrationBase.UUID)} = @UUID), 0) AS {nameof(RegistrationRequestEntryValidationResult.NumberOfOtherRegistrationRequestsWithTheSameUUID)}, " +
			$"            COALESCE((SELECT COUNT(*) " +
			$"                      FROM {nameof(DatabaseContext.RegistrationRequestEntries)} " +
			$"                      WHERE Address = @Address AND " +
			$"                            {nameof(RegistrationBase.CashRegisterCode)} = @CashRegisterCode AND " +
			$"                            {nameof(RegistrationBase.UUID)} = @UUID AND " +
			$"                            {nameof(RegistrationBase.SendingCount)} = @SendingCount), 0) AS {nameof(RegistrationRequestEntryValidationResult.NumberOfOtherRegistrationRequestsWithTheSameSendingCount)}" +
			$") AS b";

		// BlocksCount, Date and Type are used only by the "different" counts in b. A stored row
		// whose column is NULL is not counted there, because <> against NULL yields NULL rather
		// than true.
		pars.Add(new SqliteParameter(nameof(RegistrationBase.BlocksCount), requestEntry.BlocksCount));
		pars.Add(new SqliteParameter(nameof(RegistrationBase.Date), requestEntry.Date));
		pars.Add(new SqliteParameter(nameof(RegistrationBase.Type), requestEntry.Type));

		// The ExternalId parameter is bound to NULL when there is no ExternalId, because the
		// subqueries still refer to @ExternalId.
		if (requestEntry.ExternalId != null) {
			// With a value bound, the same-ExternalId count in b includes the entry's own stored
			// row if it exists. The "other" count excludes the row whose ROWID equals the entry's
			// Id. With NULL bound, both counts are 0, because equality with NULL never holds.
			pars.Add(new SqliteParameter(nameof(RegistrationBase.ExternalId), requestEntry.ExternalId));
		} else {
			pars.Add(new SqliteParameter(nameof(RegistrationBase.ExternalId), DBNull.Value));
		}
		
		// UUID is used by the same-UUID count and the last count, which finds earlier entries with
		// the same UUID that were sent the same number of times. SendingCount is used only there.
		pars.Add(new SqliteParameter(nameof(RegistrationBase.UUID), requestEntry.UUID));
		pars.Add(new SqliteParameter(nameof(RegistrationBase.SendingCount), requestEntry.SendingCount));
		// The same-external-id count leaves out the entry itself: its id is its row's ROWID.
		pars.Add(new SqliteParameter("EntryId", requestEntry.Id));

		// FromSqlRaw maps the selected b columns onto the result type by their aliased names.
		// Because b is a single row, every joined row carries the same counts: with three rows in
		// the first derived table, the query returns three identical rows and FirstAsync takes
		// one. If no stored row passes the first filter, the join yields no rows and FirstAsync
		// throws InvalidOperationException. ConfigureAwait(false) lets the continuation run
		// without the captured context.
		return await self.Set<RegistrationRequestEntryValidationResult>()
		                 .FromSqlRaw(sql, pars.ToArray())
		                 .FirstAsync(cancellationToken)
		                 .ConfigureAwait(false);
	}
	
	/// <summary>
	/// Looks up a stored response equal to the given one on Address, BlocksCount, Date, Type,
	/// IsProcessed and RequestUUID. It reads the EntryIdWithDuplicateRequestUUID column of that row
	/// into the result.
	/// </summary>
	public static async Task<RegistrationResponseEntryValidationResult> ValidateAsync(this DatabaseContext self, ResponseBase responseEntry, CancellationToken cancellationToken)
	{
		// Rejects a null entry before any parameter is read from it.
		if (responseEntry is null) {
			throw new ArgumentNullException(nameof(responseEntry));
		}

		// language=SQL
		var sql = $"SELECT {nameof(RegistrationResponseEntryValidationResult.EntryIdWithDuplicateRequestUUID)} " +
		          $"FROM {nameof(DatabaseContext.RegistrationResponseEntries)} " +
		          $"WHERE {nameof(ResponseBase.Address)} = @{nameof(ResponseBase.Address)} AND " +
		          $"      {nameof(ResponseBase.BlocksCount)} = @{nameof(ResponseBase.BlocksCount)} AND " +
		          $"      {nameof(ResponseBase.Date)} = @{nameof(ResponseBase.Date)} AND " +
		          $"      {nameof(ResponseBase.Type)} = @{nameof(ResponseBase.Type)} AND " +
		          $"      {nameof(ResponseBase.IsProcessed)} = @{nameof(ResponseBase.IsProcessed)} AND " +
		          $"      {nameof(ResponseBase.RequestUUID)} = @{nameof(ResponseBase.RequestUUID)}";
		
		// All six values must match exactly; a stored row differing in any one, including
		// IsProcessed, is not returned. A NULL column on either side never satisfies its equality,
		// so such rows never match.
		var pars = new List<SqliteParameter> {
			new(nameof(ResponseBase.Address), responseEntry.Address),
			new(nameof(ResponseBase.BlocksCount), responseEntry.BlocksCount),
			new(nameof(ResponseBase.Date), responseEntry.Date),
			new(nameof(ResponseBase.Type), responseEntry.Type),
			new(nameof(ResponseBase.IsProcessed), responseEntry.IsProcessed),
			new(nameof(ResponseBase.RequestUUID), responseEntry.RequestUUID),
		};

		// SingleOrDefaultAsync gives null when nothing matches and throws
		// InvalidOperationException when two or more stored rows match all six fields.
		var result = await self.Set<RegistrationResponseEntryValidationResult>()
		                       .FromSqlRaw(sql, pars.ToArray())
		                       .SingleOrDefaultAsync(cancellationToken)
		                       .ConfigureAwait(false);

		// Callers always receive an object; no match is signalled by a null
		// EntryIdWithDuplicateRequestUUID rather than by a null result.
		return result ?? new RegistrationResponseEntryValidationResult {
			EntryIdWithDuplicateRequestUUID = null,
		};
	}
}
