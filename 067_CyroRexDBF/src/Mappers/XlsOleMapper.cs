/*
 * Mapper for one worksheet of an Excel workbook, where the sheet name serves as the table name.
 */
using CyroRex.DBF.Factories;
using CyroRex.DBF.Helpers;

namespace CyroRex.DBF.Mappers
{
	public class XlsOleMapper<T> : OleMapperBase<T> where T : class, new()
	{
		private XlsOleMapper(string connectionString, string tableName) : base(connectionString, tableName)
		{
		}

		/// <summary>
		/// Queries and existence checks address the sheet as name$, but GetCreateTableCommand uses
		/// the bare sheet name.
		/// </summary>
		internal override string TableNameSelectorCommandFormat => "{0}$";

		public static XlsOleMapper<T> FromFile(string absoluteFilePath, string sheetName)
		{
			return new XlsOleMapper<T>(XlsConnectionStringFactory.GetConnectionString(absoluteFilePath), sheetName);
		}

		internal override string GetCreateTableCommand()
		{
			return CommandBuilder.GetCreateTableCommand<T>(this.tableName);
		}
	}
}
