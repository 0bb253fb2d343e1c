/*
 * Fixed ISaleExportViewModel for use without the real view model: it returns a mock report
 * selector, reports both export kinds as enabled, and leaves all three commands null.
 */
using System.Windows.Input;
using CyroRex.Portos.Link.Shared.Controls;

namespace CyroRex.Portos.Link.Modules.Sale.ViewModels.Mocks
{
    internal sealed class SaleExportViewModelMock : ISaleExportViewModel
    {
        public IDailySalesReportsSelector DsrSelector { get; } = new DailySalesReportsSelectorMock();

        public ICommand ExportTicketsToDbfCommand { get; }

        public ICommand ExportTicketsToCsvCommand { get; }

        public ICommand ExportPlusToCsvCommand { get; }

        public bool IsExportToCsvEnabled { get; } = true;

        public bool IsExportToDbfEnabled { get; } = true;
    }
}
