/*
 * Builds a selection item with fixed data: one active fiscal and two daily sales reports, numbered
 * 1 and 2, opened two days and one day before now.
 */
using System;
using System.Linq;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.Link.ExportModules.Sale.ViewModels.Mocks
{
    internal class DailySalesReportsSelectionItemViewModelMock : DailySalesReportsSelectionItemViewModel
    {
        public DailySalesReportsSelectionItemViewModelMock()
            : base(CreateFiscal(), CreateDsrCollection())
        {
            // From and To span the whole collection, so From is report 1 and To is report 2.
            From = DailySalesReports.First();
            To = DailySalesReports.Last();
        }

        private static Fiscal CreateFiscal()
        {
            return new Fiscal
            {
                Name = "garleLia",
                IsActive = true
            };
        }

        private static DailySalesReportsCollection CreateDsrCollection()
        {
            DateTime now = DateTime.Now;
            return new DailySalesReportsCollection(new[]
            {
                new DailySalesReport { OpenDate = DateTime.Now.AddDays(-2), Number = 1 },
                new DailySalesReport { OpenDate = DateTime.Now.AddDays(-1), Number = 2 },
            }, now);
        }
    }
}
