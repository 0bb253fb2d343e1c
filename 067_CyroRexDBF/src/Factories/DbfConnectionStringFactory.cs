/*
 * Builds the OLE DB connection string for a directory of dBASE III files, preferring a Jet
 * provider with ACE as fallback. The directory serves as the data source and each file inside it
 * as a table.
 */
using System;
using CyroRex.DBF.Helpers;
using static CyroRex.DBF.Factories.ConnectionStringFactoryBase;

namespace CyroRex.DBF.Factories
{
	internal class DbfConnectionStringFactory
	{
		public static string GetConnectionString(string directoryPath)
		{
			if (string.IsNullOrEmpty(directoryPath))
			{
				throw new ArgumentNullException(nameof(directoryPath));
			}


			var engine = OleDbHelper.GetDatabaseEngine(DbEngineLookupOptions.PreferJet);
			return $"Provider={engine};Data Source={directoryPath};Extended Properties=dBASE III;";
		}
	}
}
