/*
 * Builds the OLE DB connection string for one Excel workbook. It prefers an ACE provider over Jet,
 * opens the file read-write and treats the first row as column headers (HDR=Yes).
 */
using System;
using CyroRex.DBF.Helpers;
using static CyroRex.DBF.Factories.ConnectionStringFactoryBase;

namespace CyroRex.DBF.Factories
{
	internal class XlsConnectionStringFactory
	{
		public static string GetConnectionString(string absoluteFilePath)
		{
			if (string.IsNullOrEmpty(absoluteFilePath))
			{
				throw new ArgumentNullException(nameof(absoluteFilePath));
			}

			var oleDbProvider = OleDbHelper.GetDatabaseEngine(DbEngineLookupOptions.PreferAce);
			return $"Provider={oleDbProvider};Data Source={absoluteFilePath};Mode=ReadWrite;Extended Properties='Excel 8.0;HDR=Yes;'";
		}
	}
}
