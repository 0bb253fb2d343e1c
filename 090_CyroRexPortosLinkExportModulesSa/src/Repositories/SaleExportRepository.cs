/*
 * Writes sale export rows to a DBF file through a DbfOleMapper bound to the file name given at
 * construction, and AddRange passes rows straight to it.
 */
using CyroRex.Portos.Link.ExportModules.Sale.Models;
using CyroRex.DBF.Mappers;
using System.Collections.Generic;

namespace CyroRex.Portos.Link.ExportModules.Sale.Repositories
{
    internal class SaleExportRepository : ISaleExportRepository
    {
        private readonly DbfOleMapper<SaleExportRow> mapper;

        public SaleExportRepository(string exportFileName)
        {
            mapper = CyroRex.DBF.Mappers.DbfOleMapper<SaleExportRow>.FromFile(exportFileName);
        }

        public void AddRange(IEnumerable<SaleExportRow> items) => mapper.AddRange(items);
    }
}
