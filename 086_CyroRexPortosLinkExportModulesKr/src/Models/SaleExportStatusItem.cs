/*
 * Holds the export result for one closed daily sales report. It contains the sale and refund stock
 * transfers, whether each still has to be exported, and the report's own totals. The sale and
 * refund transfer totals are netted and compared with the report's total without VAT. That
 * comparison is only made once nothing is pending, since only then do both transfers come from
 * Kros.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.KrosOmegaClient.Models;
using StockTransfer = CyroRex.KrosOmegaClient.Models.StockTransfer;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.Link.ExportModules.KrosOmega.Models
{
    public class SaleExportStatusItem
    {
        public SaleExportStatusItem(DailySalesReport dailySalesReport, StockTransfer saleStockTransfer,
            StockTransfer refundStockTransfer, bool isSaleExportPending, bool isRefundExportPending, Math.Money totalTicketsAmountWithoutVat, Math.Money totalTicketsAmountWithVat)
        {
            if (dailySalesReport is null) { throw new ArgumentNullException(nameof(dailySalesReport)); }
            if (!dailySalesReport.IsClosed) { throw new ArgumentException("Closed daily sales report expected.", nameof(dailySalesReport)); }

            DailySalesReport = dailySalesReport;
            // Both transfers are required. The refund transfer is used in the net totals even when
            // no refunds exist.
            SaleStockTransfer = saleStockTransfer ?? throw new ArgumentNullException(nameof(saleStockTransfer));
            RefundStockTransfer = refundStockTransfer ?? throw new ArgumentNullException(nameof(refundStockTransfer));

            IsSaleExportPending = isSaleExportPending;
            IsRefundExportPending = isRefundExportPending;

            DailySalesReportTotalIncomeWithoutVat = totalTicketsAmountWithoutVat;
            DailySalesReportTotalIncomeWithVat = totalTicketsAmountWithVat;
        }

        public DailySalesReport DailySalesReport { get; }

        public StockTransfer SaleStockTransfer { get; }

        public StockTransfer RefundStockTransfer { get; }

        public bool IsSaleExportPending { get; }

        public bool IsRefundExportPending { get; }

        public bool IsExportPending => IsSaleExportPending || IsRefundExportPending;

        public Math.Money DailySalesReportTotalIncomeWithVat { get; }

        public Math.Money DailySalesReportTotalIncomeWithoutVat { get; }

        /// <summary>
        /// The sale total minus the refund total, with missing totals counted as zero, in the sale
        /// transfer's currency.
        /// </summary>
        public Math.Money StockTransferTotalIncomeWithVat
        {
            get
            {
                var value = SaleStockTransfer.TotalAmountWithVat.GetValueOrDefault() - RefundStockTransfer.TotalAmountWithVat.GetValueOrDefault();
                return new Math.Money(value, SaleStockTransfer.Currency);
            }
        }

        public Math.Money StockTransferTotalIncomeWithoutVat
        {
            get
            {
                var value = SaleStockTransfer.TotalAmountWithoutVat.GetValueOrDefault() - RefundStockTransfer.TotalAmountWithoutVat.GetValueOrDefault();
                return new Math.Money(value, SaleStockTransfer.Currency);
            }
        }

        /// <summary>
        /// Null when no delta exists, true only for a zero delta.
        /// </summary>
        public bool? AreIncomesMatching => IncomesWithoutVatDelta is Math.Money delta ? delta.Amount == decimal.Zero : (bool?)null;

        /// <summary>
        /// Null while either transfer is pending. Otherwise it is the report total without VAT
        /// minus the net transfer total. For example, 100.00 − (110.00 − 10.00) = 0.
        /// </summary>
        public Math.Money? IncomesWithoutVatDelta => IsExportPending ? (Math.Money?)null : DailySalesReportTotalIncomeWithoutVat - StockTransferTotalIncomeWithoutVat.Amount;

        /// <summary>
        /// Returns zero, one or two transfers, with the sale before the refund. This is what
        /// reaches the export file.
        /// </summary>
        public StockTransfer[] GetItemsToExport()
        {
            var items = new List<StockTransfer>();

            if (IsSaleExportPending) { items.Add(SaleStockTransfer); }
            if (IsRefundExportPending) { items.Add(RefundStockTransfer); }

            return items.ToArray();
        }
    }
}
