/*
 * Fills a SaleExportStatus with six sample items from SaleExportStatusItemMock: the matching,
 * non-matching and pending samples, twice each, in that repeating order.
 */
using CyroRex.Portos.Link.ExportModules.KrosOmega.Models;

namespace CyroRex.Portos.Link.ExportModules.KrosOmega.ViewModels.Mocks
{
    internal class SaleExportStatusMock : SaleExportStatus
    {
        public SaleExportStatusMock() : base(CreateItemMocks())
        {
        }

        private static SaleExportStatusItem[] CreateItemMocks()
        {
            return new[]
            {
                SaleExportStatusItemMock.CreateMatching(),
                SaleExportStatusItemMock.CreateNonMatching(),
                SaleExportStatusItemMock.CreatePending(),
                SaleExportStatusItemMock.CreateMatching(),
                SaleExportStatusItemMock.CreateNonMatching(),
                SaleExportStatusItemMock.CreatePending(),
            };
        }
    }
}
