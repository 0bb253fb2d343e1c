/*
 * Tracks one numbered daily sales report while it is open and turns it into closing fiscal data.
 * Tickets and cash transfers come in through AddTicket and AddCashTransfer, which update the VAT
 * and payment summaries and the running counters and amounts. GetNextTicketId and
 * GetNextCashTransferId preview the number the next add will assign. Close stamps the close date
 * once, and the fiscal info is built only after that. The Create overloads rebuild a report from a
 * stored core report or from a DTO, writing the private counters directly after construction.
 */
namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Models
{
    using System;
    using CyroRex.Math;
    using CyroRex.mPOS.Core.Models;
    using Providers;
    using Extensions;
    using DTOs;

    internal class DailySalesReport : SalesReportBase
    {
        /// <summary>
        /// Running totals fed by AddTicket and AddCashTransfer; every amount starts at zero in the
        /// report's currency, and rounding down is kept as a positive magnitude.
        /// </summary>
        private Money cashTransferBalance;
        private uint cashTransfersCount;
        private Money discountAmount;
        private uint discountCount;
        private Money negativeAmount;
        private uint negativeCount;
        private Money returnAmount;
        private uint returnCount;
        private uint ticketsCount;
        private Money roundingDown;
        private Money roundingUp;

        internal DailySalesReport(uint number, string fiscalMemorySerialNumber,
                                  string currencyLabel,
                                  VatCategoriesSummary vatSummary, PaymentsSummary payments,
                                  DateTime openDate, 
                                  Money grandTotal)
                                : base(currencyLabel, vatSummary.Rates)
        {
            // Report numbers start at 1; RecordId and FiscalClosedRecordInfo likewise refuse a
            // zero report number.
            if (number == 0)
            {
                throw new ArgumentException("Number must be greater than zero.", "number");
            }

            if (String.IsNullOrEmpty(currencyLabel))
            {
                throw new ArgumentNullException("currencyLabel");
            }

            this.Number = number;
            this.FiscalMemorySerialNumber = fiscalMemorySerialNumber;
            this.OpenDate = openDate;

            this.VatSummary = vatSummary ?? throw new ArgumentNullException("vatSummary");
            this.Payments = payments ?? throw new ArgumentNullException("payments");

            // Each amount field starts at zero in the report's currency, so later += operations
            // combine Money of the same currency.
            var zeroAmount = new Money(0, currencyLabel);
            this.cashTransferBalance = zeroAmount;
            this.cashTransfersCount = 0;
            this.discountAmount = zeroAmount;
            this.discountCount = 0;
            this.negativeAmount = zeroAmount;
            this.negativeCount = 0;
            this.returnAmount = zeroAmount;
            this.returnCount = 0;
            this.ticketsCount = 0;
            this.roundingDown = zeroAmount;
            this.roundingUp = zeroAmount;
            this.GrandTotal = grandTotal;
        }

        public uint Number { get; }
        public string FiscalMemorySerialNumber { get; }
        public DateTime OpenDate { get; }
        public DateTime? CloseDate { get; private set; }
        /// <summary>
        /// A report is open until Close sets CloseDate; the Create overload for a core report
        /// copies CloseDate at construction.
        /// </summary>
        public bool IsClosed => CloseDate.HasValue;
        public bool IsOpened => !IsClosed;

        public override VatCategoriesSummary VatSummary { get; }
        public PaymentsSummary Payments { get; }

        public override Money CashTransfersBalance => this.cashTransferBalance;
        public override uint CashTransfersCount => this.cashTransfersCount;
        public override Money DiscountAmount => this.discountAmount;
        public override uint DiscountCount => this.discountCount;
        public override Money NegativeAmount => this.negativeAmount;
        public override uint NegativeCount => this.negativeCount;
        public override Money ReturnAmount => this.returnAmount;
        public override uint ReturnCount => this.returnCount;
        public override uint TicketsCount => this.ticketsCount;
        public override Money RoundingDown => this.roundingDown;
        public override Money RoundingUp => this.roundingUp;

        public Money GetAmountToBalance()
        {
            // Cash expected to balance is the VAT total plus net cash transfers plus rounding up
            // minus rounding down, e.g. 100.00 + 20.00 + 0.03 - 0.01 = 120.02.
            return VatSummary.TotalAmount + CashTransfersBalance + RoundingUp - RoundingDown;
        }

        public Money GrandTotal { get; }

        public ICashTransfer AddCashTransfer(Money amount, DateTime recordCloseDate)
        {
            // The count rises before the record is built, so the first transfer is number 1,
            // matching what GetNextCashTransferId returned beforehand; signed amounts net out in
            // the balance.
            cashTransfersCount++;
            this.cashTransferBalance += amount;
            return new CashTransfer(amount, recordCloseDate, this.Number, cashTransfersCount, FiscalMemorySerialNumber);
        }

        public IFiscalClosedRecordInfo AddTicket(Ticket ticket, DateTime recordCloseDate)
        {
            if (ticket == null)
            {
                throw new ArgumentNullException("ticket");
            }

            // The ticket enters the VAT and payment summaries before it is numbered, so
            // ticketsCount is still unchanged if either Add throws.
            VatSummary.Add(ticket);
            Payments.Add(ticket);

            // Pre-increment: the first ticket gets 1, the same number GetNextTicketId reported
            // before the call.
            var ticketNumber = ++ticketsCount;

            var roundingAmount = ticket.RoundingAmount;
            // Positive rounding goes to roundingUp, negative rounding is stored by magnitude in
            // roundingDown, and zero changes neither; e.g. -0.02 adds 0.02 to roundingDown, which
            // GetAmountToBalance then subtracts.
            if (roundingAmount.Amount > 0)
            {
                this.roundingUp += roundingAmount;
            }
            else if (roundingAmount.Amount < 0)
            {
                this.roundingDown += Math.Abs(roundingAmount.Amount);
            }

            // Discount, negative-item and repayment figures accumulate both as amounts and as item
            // counts; for negative items and repayments the net amounts are used.
            this.discountAmount += ticket.DiscountAmount;
            this.discountCount += ticket.DiscountedItemsCount;
            this.negativeAmount += ticket.NegativeAmountNetto;
            this.negativeCount += ticket.NegativeItemsCount;
            this.returnAmount += ticket.RepaymentAmountNetto;
            this.returnCount += ticket.RepaymentItemsCount;

            return new FiscalClosedRecordInfo(ticketNumber, Number, recordCloseDate, FiscalMemorySerialNumber);
        }

        internal bool IsTimeLimitExceeded(ICurrentDateProvider currentDateProvider, TimeSpan timeLimit)
        {
            if (currentDateProvider == null)
            {
                throw new ArgumentNullException("currentDateProvider");
            }

            if (IsClosed)
            {
                throw new InvalidOperationException("Instance of daily sales report is already marked as closed.");
            }

            // The deadline (open date plus limit) and the current date are both converted to local
            // time, and the comparison is strict: opened 08:00 with a 24-hour limit, the result is
            // false at 08:00 the next day and true just after.
            var closeDeadlineDate = OpenDate.Add(timeLimit).ToLocalTime();
            var currentDate = currentDateProvider.GetCurrentDate().ToLocalTime();

            return currentDate > closeDeadlineDate;
        }

        /// <summary>
        /// Preview only; the counter is not changed. At uint.MaxValue the sum wraps to 0 and
        /// RecordId throws.
        /// </summary>
        public RecordId GetNextTicketId()
        {
            return new RecordId(Number, TicketsCount + 1);
        }

        public RecordId GetNextCashTransferId()
        {
            return new RecordId(Number, CashTransfersCount + 1);
        }

        /// <summary>
        /// Close succeeds once: the first call stamps CloseDate from the provider, a second call
        /// throws, and the returned context carries the closing fiscal figures.
        /// </summary>
        public DailySalesReportFiscalInfoContext Close(ICurrentDateProvider currentDateProvider)
        {
            if (IsOpened)
            {
                CloseDate = currentDateProvider.GetCurrentDate();
            }
            else
            {
                throw new InvalidOperationException("Daily sales report must be opened to perform Close operation.");
            }

            return AsDailySalesReportFiscalInfoContext();
        }

        private DailySalesReportFiscalInfoContext AsDailySalesReportFiscalInfoContext()
        {
            if (IsClosed)
            {
                var fiscalInfo = AsDailySalesReportFiscalInfo();
                return new DailySalesReportFiscalInfoContext(Number, FiscalMemorySerialNumber, fiscalInfo);
            }

            throw new InvalidOperationException("Daily sales report must be closed.");
        }

        private DailySalesReportFiscalInfo AsDailySalesReportFiscalInfo()
        {
            // The closed check comes first because the fiscal info reads CloseDate.Value.
            if (IsClosed)
            {
                var currencyLabel = CurrencyLabel;
                var zeroAmount = new Money(0, currencyLabel);

                var vatIncomes = VatSummary.GetVatIncomes();
                // The reported GrandTotal is cumulative: the grand total given at construction
                // plus this report's VAT total, e.g. 1000.00 before and 250.00 today gives
                // 1250.00. Invalid and storno figures are always zero.
                return new DailySalesReportFiscalInfo()
                {
                    CloseDate = CloseDate.Value,

                    DiscountAmount = DiscountAmount,
                    DiscountCount = DiscountCount,
                    GrandTotal = GrandTotal + VatSummary.TotalAmount,
                    InvalidAmount = zeroAmount,
                    InvalidCount = 0,
                    NegativeAmount = NegativeAmount,
                    NegativeCount = NegativeCount,
                    ReturnAmount = ReturnAmount,
                    ReturnCount = ReturnCount,
                    RoundingDown = roundingDown,
                    RoundingUp = roundingUp,
                    StornoAmount = zeroAmount,
                    StornoCount = 0,
                    TicketsCount = TicketsCount,

                    VatIncomes = vatIncomes
                };
            }

            throw new InvalidOperationException("Daily sales report must be closed.");
        }

        /// <summary>
        /// Starts a report with empty VAT and payment summaries built from the given rates and
        /// currency, with all counters at zero.
        /// </summary>
        public static DailySalesReport CreateEmpty(uint number,
                                                   string fiscalMemorySerialNumber,
                                                   string currencyLabel,
                                                   DateTime openDate,
                                                   VatRates vatRates,
                                                   Money grandTotal)
        {
            var vatCategories = new VatCategoriesSummary(vatRates, currencyLabel);
            var payments = new PaymentsSummary(currencyLabel);

            return new DailySalesReport(number, fiscalMemorySerialNumber, currencyLabel, vatCategories, payments, openDate, grandTotal);
        }

        /// <summary>
        /// Rebuilds a report from a core report whose FiscalInfo must exist. CloseDate and the
        /// totals are copied from that fiscal info, and the payments summary is left empty.
        /// </summary>
        internal static DailySalesReport Create(CyroRex.mPOS.Core.Models.DailySalesReport dsr)
        {
            if (dsr == null)
            {
                throw new ArgumentNullException("dsr");
            }

            if (dsr.FiscalInfo == null)
            {
                throw new ArgumentException("Closed daily sales report expected.", "dsr");
            }

            var fiscalInfo = dsr.FiscalInfo;

            var number = dsr.Number;
            var fiscalMemorySerialNumber = dsr.FiscalMemorySerialNumber;
            var currencyLabel = dsr.CurrencyLabel;
            var openDate = dsr.OpenDate;
            var vatSummary = dsr.GetVatSummary();
            var payments = new PaymentsSummary(currencyLabel);
            var grandTotal = fiscalInfo.GrandTotal;

            // The object initializer runs after the constructor, overwriting the zeroed private
            // fields with the stored totals.
            return new DailySalesReport(number, fiscalMemorySerialNumber, currencyLabel, vatSummary, payments, openDate, grandTotal)
            {
                cashTransferBalance = dsr.GetCashTransferBalance(),
                cashTransfersCount = dsr.GetCashTransfersCount(),
                CloseDate = dsr.FiscalInfo?.CloseDate,
                discountAmount = fiscalInfo.DiscountAmount,
                discountCount = fiscalInfo.DiscountCount,
                negativeAmount = fiscalInfo.NegativeAmount,
                negativeCount = fiscalInfo.NegativeCount,
                returnAmount = fiscalInfo.ReturnAmount,
                returnCount = fiscalInfo.ReturnCount,
                ticketsCount = fiscalInfo.TicketsCount,
                roundingDown = fiscalInfo.RoundingDown,
                roundingUp = fiscalInfo.RoundingUp,
            };
        }
        /// <summary>
        /// Rebuilds an open report from a DTO: plain numbers are wrapped as Money in the DTO's
        /// currency and CloseDate is null, so further tickets can be added and the report can be
        /// closed.
        /// </summary>
        internal static DailySalesReport Create(DailySalesReportDto dto)
        {
            var number = dto.Number;
            var currencyLabel = dto.CurrencyLabel;
            var openDate = dto.OpenDate;
            var vatSummary = dto.GetVatSummary();
            var payments = dto.GetPayments();
            var fiscalMemorySerialNumber = dto.FiscalMemorySerialNumber;
            var grandTotal = new Money(dto.GrandTotal, currencyLabel);

            return new DailySalesReport(number, fiscalMemorySerialNumber, currencyLabel, vatSummary, payments, openDate, grandTotal)
            {
                cashTransferBalance = new Money(dto.CashTransferBalance, currencyLabel),
                cashTransfersCount = dto.CashTransfersCount,
                CloseDate = null,
                discountAmount = new Money(dto.DiscountAmount, currencyLabel),
                discountCount = dto.DiscountCount,
                negativeAmount = new Money(dto.NegativeAmount, currencyLabel),
                negativeCount = dto.NegativeCount,
                returnAmount = new Money(dto.ReturnAmount, currencyLabel),
                returnCount = dto.ReturnCount,
                ticketsCount = dto.TicketsCount,
                roundingDown = new Money(dto.RoundingDown, currencyLabel),
                roundingUp = new Money(dto.RoundingUp, currencyLabel),
            };
        }
    }
}
