/*
 * Builds the export status of closed daily sales reports for every fiscal device and writes the
 * transfers still missing in Kros to the export file. For each report, the ticket items of the
 * local stock are grouped into sale and refund stock-transfer items. Delivery note names are then
 * derived from the device and report, and the Kros repository is looked up by those names. A found
 * note is treated as already exported. A missing one is built fresh and marked pending. Both notes
 * and the ticket totals go into a SaleExportStatusItem, whose pending transfers are gathered for
 * the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Common.Extensions;
using CyroRex.KrosOmegaClient.Models;
using StockTransfer = CyroRex.KrosOmegaClient.Models.StockTransfer;
using StockTransferItem = CyroRex.KrosOmegaClient.Models.StockTransferItem;
using StockTransferType = CyroRex.KrosOmegaClient.Models.StockTransferType;
using CyroRex.KrosOmegaClient.Repositories;
using CyroRex.mPOS.Core.Helpers;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.ExportModules.KrosOmega.Extensions;
using CyroRex.Portos.Link.Infrastructure.Services.API;

namespace CyroRex.Portos.Link.ExportModules.KrosOmega.Models
{
    public class SaleExportContext
    {
        private readonly Fiscal[] fiscals;
        private readonly Plu[] plus;
        private readonly DateTime? syncDsrsFrom;

        private readonly string krosStockName;
        private readonly string localStockName;
        private readonly string exportFilePath;

        private readonly StockTransfersRepository stockTransfersRepository;
        private readonly IDailySalesReportService dailySalesReports;
        private readonly ITicketService tickets;

        /// <summary>
        /// Both stock names are required because they drive item filtering and note lookup. The
        /// services and arrays must be non-null. syncDsrsFrom may be null. exportFilePath is only
        /// checked when a file is written.
        /// </summary>
        public SaleExportContext(DateTime? syncDsrsFrom,
            StockTransfersRepository stockTransfersRepository, IDailySalesReportService dailySalesReports,
            ITicketService tickets, Plu[] plus, Fiscal[] fiscals, string krosStockName, string localStockName, string exportFilePath)
        {
            if (krosStockName.IsNullOrEmpty()) { throw new ArgumentException("Invalid kros stock name.", nameof(krosStockName)); }
            if (localStockName.IsNullOrEmpty()) { throw new ArgumentException("Invalid local stock name.", nameof(localStockName)); }

            this.syncDsrsFrom = syncDsrsFrom;

            this.stockTransfersRepository = stockTransfersRepository ?? throw new ArgumentNullException(nameof(stockTransfersRepository));
            this.dailySalesReports = dailySalesReports ?? throw new ArgumentNullException(nameof(dailySalesReports));
            this.tickets = tickets ?? throw new ArgumentNullException(nameof(tickets));

            this.plus = plus ?? throw new ArgumentNullException(nameof(plus));
            this.fiscals = fiscals ?? throw new ArgumentNullException(nameof(fiscals));
            this.krosStockName = krosStockName;
            this.localStockName = localStockName;
            this.exportFilePath = exportFilePath;
        }

        public async Task<SaleExportStatus> ExportMissingSalesReports(CancellationToken cancellationToken)
        {
            var status = await CreateSaleExportStatus(cancellationToken);

            var statusItemsToExport = status.StockTransfersToExport;

            // When nothing is pending, no file is written, and any file already at exportFilePath
            // is left as it was.
            if (statusItemsToExport.Length > 0)
            {
                var exportContext = new StockTransferExportContext(statusItemsToExport);

                // The transfers are serialised through the IExportContext extension, which fails
                // on an empty exportFilePath.
                await exportContext.WriteToFileAsync(exportFilePath, cancellationToken);
            }

            return status;
        }

        private async Task<SaleExportStatus> CreateSaleExportStatus(CancellationToken cancellationToken)
        {
            List<SaleExportStatusItem> items = new List<SaleExportStatusItem>();

            foreach (var fiscal in fiscals)
            {
                // Reports are requested per fiscal device by name, passing syncDsrsFrom as the
                // lower bound. One status item is created per returned report.
                var unsyncedDsrs = await dailySalesReports.GetAll(syncDsrsFrom, fiscal.Name, cancellationToken);

                foreach (var dsr in unsyncedDsrs)
                {
                    var item = await CreateSaleExportStatusItem(dsr, fiscal, cancellationToken);
                    items.Add(item);
                }
            }
            return new SaleExportStatus(items.ToArray());
        }

        private async Task<SaleExportStatusItem> CreateSaleExportStatusItem(DailySalesReport dsr, Fiscal fiscal, CancellationToken cancellationToken)
        {
            if (dsr is null) { throw new ArgumentNullException(nameof(dsr)); }
            // Any open report returned by GetAll throws here, which aborts the status for all
            // devices.
            if (!dsr.IsClosed) { throw new ArgumentException("Closed daily sales report expected.", nameof(dsr)); }
            if (fiscal is null) { throw new ArgumentNullException(nameof(fiscal)); }

            var saleItems = new List<StockTransferItem>();
            var refundItems = new List<StockTransferItem>();

            // Running totals in the report's currency, covering only the items that pass the
            // filters below.
            var totalTicketsAmountWithVat = Math.Money.Create(dsr.CurrencyLabel);
            var totalTicketsAmountWithoutVat = Math.Money.Create(dsr.CurrencyLabel);

            foreach (var ticket in await tickets.GetAllByDailySalesReport(dsr, cancellationToken))
            {
                foreach (var item in ticket.Items)
                {
                    var ticketItemPlu = item.Plu;

                    // The item is checked against the local stock name from settings.
                    if (ticketItemPlu.StockName == localStockName)     // export only items for given stock
                    {
                        var quantity = item.Quantity.Amount;
                        // A zero quantity would add nothing to the totals and would create a
                        // zero-quantity line.
                        if (quantity == decimal.Zero) { continue; }     // skip empty items

                        var ticketItemPluCode = ticketItemPlu.Code;
                        // Items are matched to the loaded PLU list by code. SingleOrDefault throws
                        // InvalidOperationException if two PLUs share a code.
                        var plu = plus.SingleOrDefault(i => i.Code == ticketItemPluCode);
                        if (plu is null) { continue; }  // skip items that don't have a PLU

                        // The first PLU code serves as the Kros card number. A null Codes
                        // collection yields null and the item is skipped.
                        var cardNumber = plu.Codes?.FirstOrDefault();
                        if (cardNumber is null) { continue; }       // skip items without card number

                        var vatRate = ticketItemPlu.VatInfo.Rate;
                        // The VAT amount is taken out of the VAT-inclusive unit price to get the
                        // unit price without VAT.
                        var unitPriceWithVat = item.UnitPriceNetto;

                        var vatValue = VATHelper.GetVATFromAmount(unitPriceWithVat, vatRate);
                        var unitPriceWithoutVat = unitPriceWithVat - vatValue;

                        // Quantity is signed, so refunds lower the totals. For example, 2 sold and
                        // 1 refunded at 1.20 give 2.40 − 1.20 = 1.20 with VAT.
                        totalTicketsAmountWithoutVat += quantity * unitPriceWithoutVat;
                        totalTicketsAmountWithVat += quantity * unitPriceWithVat;

                        // A negative quantity marks a refund, and refunds go to a separate
                        // transfer.
                        var groupingItems = quantity < decimal.Zero ? refundItems : saleItems;

                        // Lines merge when card number, VAT-inclusive unit price and VAT rate are
                        // all equal. The same card sold at two prices stays as two lines.
                        var existingItem = groupingItems.FirstOrDefault(i =>
                            i.CardNumber == cardNumber
                            && i.UnitPriceWithVAT == unitPriceWithVat.Amount
                            && i.VATRate == vatRate
                        );

                        if (!(existingItem is null))
                        {
                            // Quantities are stored unsigned, because the direction comes from the
                            // transfer type. For example, −1 and −2 refunds of one card give a
                            // single refund line of 3.
                            existingItem.Quantity += System.Math.Abs(quantity);
                        }
                        else
                        {
                            existingItem = new StockTransferItem
                            {
                                CardNumber = cardNumber,
                                Quantity = System.Math.Abs(quantity),
                                StockItemName = ticketItemPlu.Name,
                                UnitPrice = unitPriceWithoutVat.Amount,
                                UnitPriceWithVAT = unitPriceWithVat.Amount,
                                VATRate = vatRate,
                            };
                            groupingItems.Add(existingItem);
                        }
                    }
                }
            }

            // The note name is the key used to tell whether this report was already exported to
            // Kros.
            var dsrDeliveryNote = GetDeliveryNoteName(dsr, fiscal, DeliveryNoteType.Sale);

            var exportedDsrDeliveryNote = stockTransfersRepository.GetByDeliveryNote(krosStockName, dsrDeliveryNote).FirstOrDefault();

            // If a note exists, it is returned as found and the items just collected are not
            // attached. It is then used only to compare totals.
            var isDsrExportPending = exportedDsrDeliveryNote is null;

            if (isDsrExportPending)
            {
                // DateOfIssue is the local time at which the status is built, not the report's
                // date.
                exportedDsrDeliveryNote = new StockTransfer
                {
                    StoreName = krosStockName,
                    DeliveryNoteNumber = dsrDeliveryNote,
                    Type = StockTransferType.Outcome,
                    SubType = StockTransferSubType.OtherOutcome,
                    DateOfIssue = DateTime.Now
                };
                exportedDsrDeliveryNote.Items.AddRange(saleItems);
            }

            var refundDeliveryNote = GetDeliveryNoteName(dsr, fiscal, DeliveryNoteType.Refund);
            var exportedRefundDeliveryNote = stockTransfersRepository.GetByDeliveryNote(krosStockName, refundDeliveryNote).FirstOrDefault();

            // A refund is pending only if there were refund items and no note exists yet. A report
            // without refunds never exports an empty refund transfer.
            var isDsrRefundExportPending = refundItems.Count > 0 && exportedRefundDeliveryNote is null;

            // A placeholder is built even when there are no refunds, because SaleExportStatusItem
            // rejects a null refund transfer.
            if (exportedRefundDeliveryNote is null)
            {
                exportedRefundDeliveryNote = new StockTransfer
                {
                    StoreName = krosStockName,
                    DeliveryNoteNumber = refundDeliveryNote,
                    Type = StockTransferType.Income,
                    SubType = StockTransferSubType.IncomeFromRefund,
                    DateOfIssue = DateTime.Now
                };
                exportedRefundDeliveryNote.Items.AddRange(refundItems);
            }

            return new SaleExportStatusItem(dsr, exportedDsrDeliveryNote, exportedRefundDeliveryNote,
                isDsrExportPending, isDsrRefundExportPending, totalTicketsAmountWithoutVat, totalTicketsAmountWithVat);
        }

        /// <summary>
        /// Derives the Kros delivery note number for one report. The report must be closed and
        /// belong to the given device.
        /// </summary>
        public static string GetDeliveryNoteName(DailySalesReport dsr, Fiscal fiscal, DeliveryNoteType type)
        {
            if (fiscal is null) { throw new ArgumentNullException(nameof(fiscal)); }
            if (dsr is null) { throw new ArgumentNullException(nameof(dsr)); }
            if (!dsr.IsClosed) { throw new ArgumentException("Daily sales report is not closed.", nameof(dsr)); }
            if (dsr.FiscalName != fiscal.Name) { throw new ArgumentException("Daily sales report does not match with provided fiscal.", nameof(fiscal)); }

            var dsrNumber = dsr.Number;
            var memorySerialNumber = dsr.FiscalMemorySerialNumber;

            var dkp = fiscal.DKP;
            // At least three characters are required so that Substring can take the last three.
            if (dkp.Length < 3) { throw new InvalidOperationException("Fiscal DKP is too short."); }

            // The parts are the DKP after Crop(3), the DKP's last three characters, a hyphen, the
            // memory serial number after Crop(8), "R" for a refund or "-" for a sale, and the
            // report number padded to at least four digits (7 becomes 0007).
            return string.Format("{0}{1}-{2}{3}{4:D4}",
                dkp.Crop(3), dkp.Substring(dkp.Length - 3, 3), memorySerialNumber.Crop(8), type == DeliveryNoteType.Refund ? "R" : "-", dsrNumber);
        }

        public enum DeliveryNoteType
        {
            Sale,
            Refund
        }
    }
}
