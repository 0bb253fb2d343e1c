/*
 * Checks whether a reader's result set has a column with a given name by comparing every field
 * name, case-insensitively unless another comparison is passed.
 */
using System;
using System.Data.OleDb;
using System.Linq;

namespace CyroRex.DBF.Extensions
{
	internal static class OleDbDataReaderExtensions
	{
		public static bool ColumnExists(this OleDbDataReader reader, string columnName, StringComparison stringComparison = StringComparison.InvariantCultureIgnoreCase)
		{
			return Enumerable.Range(0, reader.FieldCount).Any(i => reader.GetName(i).Equals(columnName, stringComparison));
		}
	}
}
