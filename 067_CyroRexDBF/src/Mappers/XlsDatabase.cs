/*
 * Entry point for one Excel workbook: it lists the worksheets and creates a typed mapper for a
 * sheet by name.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using CyroRex.DBF.Extensions;
using CyroRex.DBF.Factories;

namespace CyroRex.DBF.Mappers
{
	public class XlsDatabase
	{
		private readonly string absoluteFilePath;

		public XlsDatabase(string absoluteFilePath)
		{
			if (string.IsNullOrEmpty(absoluteFilePath))
			{
				throw new ArgumentNullException(nameof(absoluteFilePath));
			}

			this.absoluteFilePath = absoluteFilePath;
		}

		public IList<string> GetSheetNames()
		{
			IList<string> tableNames;
			using (var connection = new OleDbConnection(XlsConnectionStringFactory.GetConnectionString(this.absoluteFilePath)))
			{
				connection.Open();
				tableNames = connection.GetTableNames();
			}

			// Only names ending in $ are kept, with the $ removed. So Sheet1$ is returned as
			// Sheet1, and XlsOleMapper adds the $ back when it queries.
			return tableNames
				.Where(i => i.Last() == '$')
				.Select(i => i.Substring(0, i.Length - 1))
				.ToList();
		}

		public XlsOleMapper<T> CreateMapperForSheet<T>(string sheetName) where T : class, new()
		{
			return XlsOleMapper<T>.FromFile(this.absoluteFilePath, sheetName);
		}
	}
}
