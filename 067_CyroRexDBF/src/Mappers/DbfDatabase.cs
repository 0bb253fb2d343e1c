/*
 * Entry point for a directory of dBASE files. It lists the tables the provider reports for that
 * directory and creates a typed mapper for one file in it, using the file name without its
 * extension as the table name.
 */
using System.Collections.Generic;
using System.Data.OleDb;
using CyroRex.DBF.Extensions;
using CyroRex.DBF.Factories;

namespace CyroRex.DBF.Mappers
{
	public class DbfDatabase
	{
		private readonly string absoluteDirectoryPath;

		public DbfDatabase(string absoluteDirectoryPath)
		{
			this.absoluteDirectoryPath = absoluteDirectoryPath;
		}

		public IList<string> GetTableNames()
		{
			using (var connection = new OleDbConnection(DbfConnectionStringFactory.GetConnectionString(this.absoluteDirectoryPath)))
			{
				connection.Open();
				return connection.GetTableNames();
			}
		}

		public DbfOleMapper<T> CreateMapperForFile<T>(string fileName) where T : class, new()
		{
			return DbfOleMapper<T>.FromFile(this.absoluteDirectoryPath, fileName);
		}
	}
}
