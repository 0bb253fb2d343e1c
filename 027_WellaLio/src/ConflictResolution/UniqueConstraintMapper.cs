using Microsoft.Data.Sqlite;
using Resolution;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace ConflictResolution;
internal static class UniqueConstraintMapper
{
	/// <summary>
	/// SQLITE_CONSTRAINT_UNIQUE
	/// The values in a UNIQUE column are not unique.
	/// </summary>
	const int SQLITE_CONSTRAINT_UNIQUE = 2067;

	/// <summary>
	/// Only the error code is checked, and the message is passed on unparsed.
	/// </summary>
	internal static SimpleTable ToUniqueConstraintException(SqliteException ex)
	{
		if (ex is null)
		{
			throw new ArgumentNullException(nameof(ex));
		}

		if (ex.SqliteExtendedErrorCode != SQLITE_CONSTRAINT_UNIQUE)
		{
			throw new ArgumentException($"Exception '{nameof(SqliteException)}' has to be '{nameof(SQLITE_CONSTRAINT_UNIQUE)}'.");
		}

		return new SimpleTable(ex.Message);
	}

	/// <summary>
	/// Converts a <see cref="SqliteException"/> with extended error code
	/// SQLITE_CONSTRAINT_UNIQUE (2067) into a <see cref="TableSchema"/>.
	/// 
	/// ### Input example
	/// SQLite Error 19: 'UNIQUE constraint failed: Notification.UserId, Notification.Channel'.
	/// 
	/// ### Output example:
	/// TableSchema built from the table name 'Notification',
	/// the column names ['UserId', 'Channel'] and the original exception message.
	/// </summary>
	/// <param name="ex">
	/// The <see cref="SqliteException"/> to convert. 
	/// Must have <see cref="SqliteException.SqliteExtendedErrorCode"/> equal to 
	/// <c>SQLITE_CONSTRAINT_UNIQUE</c> (2067).
	/// </param>
	/// <returns>A value object describing the UNIQUE constraint violation.</returns>
	/// <exception cref="ArgumentNullException">If <paramref name="ex"/> is null.</exception>
	/// <exception cref="ArgumentException">
	/// If the exception is not a UNIQUE constraint violation.
	/// </exception>
	/// <exception cref="FormatException">
	/// If the exception message does not match the expected pattern.
	/// </exception>
	internal static TableSchema ToUniqueConstraintDetails(SqliteException ex)
	{
		if (ex is null)
		{
			throw new ArgumentNullException(nameof(ex));
		}

		if (ex.SqliteExtendedErrorCode != SQLITE_CONSTRAINT_UNIQUE)
		{
			throw new ArgumentException($"Exception '{nameof(SqliteException)}' has to be '{nameof(SQLITE_CONSTRAINT_UNIQUE)}'.");
		}

		const string TABLE_NAME_GROUP_NAME = "TableName";
		const string COLUMN_NAMES_GROUP_NAME = "ColumnNames";
		const string NAME_PATTERN = @"\w+";
		const string ITEM_PATTERN = $@"(?<{TABLE_NAME_GROUP_NAME}>{NAME_PATTERN})\.(?<{COLUMN_NAMES_GROUP_NAME}>{NAME_PATTERN})";
		// The prefix reuses the exception's own primary error code. Captures from every repeated
		// item collect in the same named groups: 'Notification.UserId, Notification.Channel' gives
		// tables [Notification, Notification] and columns [UserId, Channel]. Names outside \w+
		// make the match fail.
		var pattern = $"SQLite Error {ex.SqliteErrorCode}: 'UNIQUE constraint failed: {ITEM_PATTERN}(?:, {ITEM_PATTERN})*'";

		var former = new Regex(pattern, RegexOptions.None);

		var matches = former.Match(ex.Message);

		if (!matches.Success)
		{
			throw new FormatException("Received error message does not have expected format.");
		}

		// Ordinal comparison merges repeats of one table, so names that differ only in case count
		// as two tables and are rejected.
		var matchedTableName = matches.Groups[TABLE_NAME_GROUP_NAME].Captures.Cast<Capture>().Select(x => x.Value).Distinct(StringComparer.Ordinal).ToArray();

		if (matchedTableName.Length > 1)
		{
			throw new FormatException("UNIQUE error message shall be in .");
		}

		// A successful match always holds at least one table capture, so First never sees an empty
		// array.
		var tableName = matchedTableName.First();

		// Columns keep the order of the message, and repeats are kept.
		var matchedColumnNames = matches.Groups[COLUMN_NAMES_GROUP_NAME].Captures.Cast<Capture>().Select(x => x.Value).ToArray();

		return new TableSchema(tableName, matchedColumnNames, ex.Message);
	}
}
