/*
 * Wraps a DbfOleMapper for SaleExportRow opened from the given file; AddRange forwards the rows to
 * that mapper unchanged.
 */
namespace CyroRex.Portos.Link.Modules.Sale.Services.DBF
{
	using System.Collections.Generic;
	using CyroRex.DBF.Mappers;

	internal class SaleExportRepository : ISaleExportRepository
	{
		private readonly DbfOleMapper<SaleExportRow> mapper;

		public SaleExportRepository(string exportFileName)
		{
			this.mapper = DbfOleMapper<SaleExportRow>.FromFile(exportFileName);
		}

		public void AddRange(IEnumerable<SaleExportRow> items)
		{
			this.mapper.AddRange(items);
		}
	}
}
