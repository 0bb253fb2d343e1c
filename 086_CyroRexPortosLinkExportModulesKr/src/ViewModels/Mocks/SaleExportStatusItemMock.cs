/*
 * Builds fixed sample SaleExportStatusItem objects in EUR for the sale export view models. The
 * parameterless constructor gives one sample, and three static factories give a matching, a
 * non-matching and a pending item. All of them use a sample DailySalesReport built fresh by
 * DailySalesReportMock. They differ in their Kros sale transfer, pending flags and local totals.
 */
using CyroRex.KrosOmegaClient.Models;
using StockTransfer = CyroRex.KrosOmegaClient.Models.StockTransfer;
using CyroRex.Math;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.ExportModules.KrosOmega.Extensions;
using CyroRex.Portos.Link.ExportModules.KrosOmega.Models;
using System;

namespace CyroRex.Portos.Link.ExportModules.KrosOmega.ViewModels.Mocks
{
    internal class SaleExportStatusItemMock : SaleExportStatusItem
    {
        /// <summary>
        /// Both exports are pending, both transfers are empty, and the local totals are 123.45 and
        /// 1.23 EUR.
        /// </summary>
        public SaleExportStatusItemMock()
            : base(DailySalesReportMock,
                new StockTransfer(),
                new StockTransfer(),
                true,
                true,
                new Money(123.45m, "EUR"),
                new Money(1.23M, "EUR")
            )
        {
        }

        public static SaleExportStatusItem CreateMatching()
        {
            var currencyLabel = "EUR";
            // The Kros sale totals, 493.81 without VAT and 592.57 with VAT, equal the local totals
            // below, which is what makes this sample a matching one.
            var krosTransfer = new StockTransfer
            {
                TotalAmountWithoutVat = 493.81m,
                TotalAmountWithVat = 592.57m,
                Currency = currencyLabel
            };

            // Passed as the refund transfer, with every amount zero.
            var localTransfer = new StockTransfer
            {
                TotalAmountWithoutVat = 0m,
                TotalAmountWithVat = 0m,
                Currency = currencyLabel
            };

            var localTotalWithoutVat = new Money(493.81m, currencyLabel);
            var localTotalWithVat = new Money(592.57m, currencyLabel);

            var item = new SaleExportStatusItem(
                DailySalesReportMock,
                saleStockTransfer: krosTransfer,
                refundStockTransfer: localTransfer,
                isSaleExportPending: false,
                isRefundExportPending: false,
                localTotalWithoutVat,
                localTotalWithVat
                );

            return item;
        }

        /// <summary>
        /// The Kros sale has the same amount without VAT as in CreateMatching but 678.57 with VAT.
        /// Against local totals of 493 and 678, both amounts differ, by 0.81 and 0.57.
        /// </summary>
        public static SaleExportStatusItem CreateNonMatching()
        {
            var currencyLabel = "EUR";
            var krosTransfer = new StockTransfer
            {
                TotalAmountWithoutVat = 493.81m,
                TotalAmountWithVat = 678.57m,
                Currency = currencyLabel
            };

            var localTransfer = new StockTransfer
            {
                TotalAmountWithoutVat = 0m,
                TotalAmountWithVat = 0m,
                Currency = currencyLabel
            };

            var localTotalWithoutVat = new Money(493m, currencyLabel);
            var localTotalWithVat = new Money(678m, currencyLabel);

            return new SaleExportStatusItem(
                DailySalesReportMock,
                saleStockTransfer: krosTransfer,
                refundStockTransfer: localTransfer,
                isSaleExportPending: false,
                isRefundExportPending: false,
                localTotalWithoutVat,
                localTotalWithVat
                );
        }

        /// <summary>
        /// Both transfers are empty objects and both pending flags are true, so only the local
        /// totals carry amounts.
        /// </summary>
        public static SaleExportStatusItem CreatePending()
        {
            var currencyLabel = "EUR";
            var krosTransfer = new StockTransfer();
            var localTransfer = new StockTransfer();
            var localTotalWithoutVat = new Money(493.81m, currencyLabel);
            var localTotalWithVat = new Money(592.57m, currencyLabel);

            return new SaleExportStatusItem(
                DailySalesReportMock,
                saleStockTransfer: krosTransfer,
                refundStockTransfer: localTransfer,
                isSaleExportPending: true,
                isRefundExportPending: true,
                localTotalWithoutVat,
                localTotalWithVat
                );
        }

        /// <summary>
        /// Builds a new report on every access, with OpenDate and CloseDate set to the time of that
        /// access. Its VAT incomes cover categories 1, 2 and 3 at rates 20, 10 and 0.
        /// </summary>
        private static DailySalesReport DailySalesReportMock
        {
            get
            {
                var currencyLabel = "EUR";
                return new DailySalesReport
                {
                    Number = 1234,
                    FiscalInfo = new DailySalesReportFiscalInfo
                    {
                        CloseDate = DateTime.Now,
                        VatIncomes = new VatIncomes(new[]
                        {
                            new VatIncome
                            {
                                VATCategory = 1,
                                VATRate = 20,
                                TotalAmount = new Money(456.78m, currencyLabel),
                                VATAmount = new Money(380.65m, currencyLabel)
                            },
                            new VatIncome
                            {
                                VATCategory = 2,
                                VATRate = 10,
                                TotalAmount = new Money(123.45m, currencyLabel),
                                VATAmount = new Money(112.23m, currencyLabel)
                            },
                            new VatIncome
                            {
                                VATCategory = 3,
                                VATRate = 0,
                                TotalAmount = new Money(12.34m, currencyLabel),
                                VATAmount = new Money(0M, currencyLabel)
                            }
                        })
                    },
                    FiscalMemorySerialNumber = "FMSN#123",
                    FiscalName = "Fiscal 1",
                    CurrencyLabel = currencyLabel,
                    CashTransfers = new CashTransfers(),
                    Id = "38f98sd7dsrh223fjj3",
                    OpenDate = DateTime.Now,
                };
            }
        }
    }
}
