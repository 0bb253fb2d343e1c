/*
 * Extension methods that read an OLE DB connection's schema and data. Two of them read the
 * provider's table list through the schema-table call, filtered to entries of type TABLE, and take
 * each table's name from the third column of a schema row. The third runs a row count against a
 * named table and needs a connection that is already open.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;

namespace CyroRex.DBF.Extensions
{
	internal static class OleDbConnectionExtensions
	{
		public static bool TableExists(this OleDbConnection connection, string tableName)
		{
			return connection.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, new object?[] { null, null, null, "TABLE" })?
				.Rows.OfType<System.Data.DataRow>()
				.Any(row => row.ItemArray[2]?.ToString()?.Trim('\'').Equals(tableName, StringComparison.InvariantCultureIgnoreCase) is true)
				?? false;
		}

		public static IList<string> GetTableNames(this OleDbConnection connection)
		{
			System.Data.DataTable? tables = connection.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, new object?[] { null, null, null, "TABLE" });

			return (tables?.Rows
				.OfType<System.Data.DataRow>()
				.Select(row => row.ItemArray[2]?.ToString())
				.OfType<string>().ToList())
				?? new List<string>();
		}

		public static int GetRowsCount(this OleDbConnection openedConnection, string tableName)
		{
			if (string.IsNullOrEmpty(tableName))
			{
				throw new ArgumentNullException(nameof(tableName));
			}

			if (openedConnection is null)
			{
				throw new ArgumentNullException(nameof(openedConnection));
			}

			if (openedConnection.State != System.Data.ConnectionState.Open)
			{
				throw new InvalidOperationException("Invalid connection state. Opened connection expected.");
			}

			using (var command = openedConnection.CreateCommand())
			{
				command.CommandText = "SELECT COUNT(*) FROM [" + tableName + "]";

				try
				{
					// The cast expects ExecuteScalar to return a boxed Int32. Any other type
					// throws InvalidCastException, which the catch below also annotates.
					return (int)command.ExecuteScalar();
				}
				catch (Exception ex)
				{
					// The failing SQL text is stored in the exception's Data, and the bare throw
					// keeps the original stack trace.
					ex.Data.Add("CommandText", command.CommandText);
					throw;
				}
			}
		}
	}
}
