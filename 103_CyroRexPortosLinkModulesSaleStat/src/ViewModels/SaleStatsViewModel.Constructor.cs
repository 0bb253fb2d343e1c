using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Modules.SaleStats.Services;
using CyroRex.Portos.Link.Modules.Shared.Controls;
using CyroRex.PrismWpfApp.Modules.FileInteractivity.Abstractions;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using Microsoft.Extensions.Logging;
using Prism.Commands;

namespace CyroRex.Portos.Link.Modules.SaleStats.ViewModels
{
    internal sealed partial class SaleStatsViewModel
    {
        /// <summary>
        /// The fiscal printers come from the server's fiscal list; the stock transfer types offered
        /// are those the statistics count as sales.
        /// </summary>
        public SaleStatsViewModel(
            ILoggerFactory loggerFactory,
            IInteractionService interactionService,
            IFileInteractionService fileInteractionService,
            ISaleStatsFactory saleStatsFactory,
            ISaleStatsExportService saleStatsExportService,
            IFiscalMultiSelector fiscals)
            : base(null)
        {
            // Checked by hand because only the logger it creates is kept.
            if (loggerFactory is null) throw new ArgumentNullException(nameof(loggerFactory));

            logger = loggerFactory.CreateLogger<SaleStatsViewModel>();
            this.interactionService = interactionService ?? throw new ArgumentNullException(nameof(interactionService));
            this.fileInteractionService = fileInteractionService ?? throw new ArgumentNullException(nameof(fileInteractionService));
            this.saleStatsFactory = saleStatsFactory ?? throw new ArgumentNullException(nameof(saleStatsFactory));
            this.saleStatsExportService = saleStatsExportService ?? throw new ArgumentNullException(nameof(saleStatsExportService));
            Fiscals = fiscals ?? throw new ArgumentNullException(nameof(fiscals));
            // The selector is built here and not injected, so the offered types are always these
            // three.
            StockTransferTypes = new StockTransferTypeMultiSelector(new[] { StockTransferType.Sale, StockTransferType.Outcome, StockTransferType.Invoice });
            // Created with no CanExecute, so the command is always enabled.
            ExportSalesStatsToXlsCommand = new DelegateCommand(OnExportSalesStatsToXls);
        }
    }
}
