/*
 * Accumulates the running totals of one daily sales report: ticket count, discounts, negative
 * items, returns, rounding, grand total, per-category VAT amounts and cash transfers. CreateEmpty
 * starts a report, or one of the Create overloads rebuilds one. The report then receives AddTicket
 * and CashTransfer calls, and each call returns a numbered record tied to this report's Number.
 * Close stamps CloseDate, after which IsClosed is true, and turns the totals into a
 * DailySalesReportFiscalInfoContext; a second Close throws. All money fields share the report's
 * currency label.
 */
using System;
using CyroRex.Math;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Fiscals.Virtual.Models.DTO;
using CyroRex.mPOS.Fiscals.Virtual.Services;
using CyroRex.mPOS.Fiscals.Virtual.Extensions;

namespace CyroRex.mPOS.Fiscals.Virtual.Models
{
  internal class DailySalesReport : SalesReportBase
  {
    private Money cashTransferBalance;    
    private uint cashTransfersCount;
    private Money discountAmount;
    private uint discountCount;
    private Money negativeAmount;
    private uint negativeCount;
    private Money returnAmount;
    private uint returnCount;
    private uint ticketsCount;
    private Money roundingUp;
    private Money roundingDown;

    /// <summary>
    /// Only the factory methods reach this constructor. The number must be at least 1 and
    /// currencyLabel non-empty; an empty label also raises ArgumentNullException.
    /// </summary>
    private DailySalesReport(
      uint number,
      string fiscalMemorySerialNumber,
      string currencyLabel,
      VatCategoriesSummary vatSummary,
      DateTime openDate
      ) : base(currencyLabel, vatSummary.Rates)
    {
      if (number == 0)
      {
        throw new ArgumentException("Number must be greater than zero.", nameof(number));
      }

      if (string.IsNullOrEmpty(currencyLabel))
      {
        throw new ArgumentNullException(nameof(currencyLabel));
      }

      Number = number;
      FiscalMemorySerialNumber = fiscalMemorySerialNumber;
      OpenDate = openDate;
      VatSummary = vatSummary ?? throw new ArgumentNullException(nameof(vatSummary));

      // Every counter and amount starts at zero money in the report's own currency.
      var emptyMoney = new Money(decimal.Zero, currencyLabel);

      cashTransferBalance = emptyMoney;
      cashTransfersCount = 0;
      discountAmount = emptyMoney;
      discountCount = 0;
      negativeAmount = emptyMoney;
      negativeCount = 0;
      returnAmount = emptyMoney;
      returnCount = 0;
      ticketsCount = 0;
      GrandTotal = emptyMoney;
      roundingUp = emptyMoney;
      roundingDown = emptyMoney;
    }

    public uint Number { get; }

    public string FiscalMemorySerialNumber { get; }

    public DateTime OpenDate { get; }

    public DateTime? CloseDate { get; private set; }

    /// <summary>
    /// Whether the report is open or closed depends only on whether CloseDate is set.
    /// </summary>
    public bool IsClosed => CloseDate != null;

    public bool IsOpened => IsClosed == false;

    public override VatCategoriesSummary VatSummary { get; }

    public override Money CashTransfersBalance => cashTransferBalance;

    public override uint CashTransfersCount => cashTransfersCount;

    public override Money DiscountAmount => discountAmount;

    public override uint DiscountCount => discountCount;

    public override Money NegativeAmount => negativeAmount;

    public override uint NegativeCount => negativeCount;

    public override Money ReturnAmount => returnAmount;

    public override uint ReturnCount => returnCount;

    public override uint TicketsCount => ticketsCount;

    public override Money RoundingUp => roundingUp;

    public override Money RoundingDown => roundingDown;

    public Money GrandTotal { get; private set; }

    /// <summary>
    /// Records a signed cash movement. The count is incremented before the record is built, so
    /// RecordNumber is the 1-based position of this transfer in the report. Example: a deposit of
    /// 100 followed by -30 gives record numbers 1 and 2 and a balance of 70.
    /// </summary>
    public ICashTransfer CashTransfer(
      Money amount,
      ICurrentDateProvider currentDateProvider)
    {
      DateTime currentSystemDate = currentDateProvider.GetCurrentDate();

      cashTransfersCount++;
      cashTransferBalance += amount;

      return new CashTransfer
      {
        Amount = amount,
        RecordCloseDate = currentSystemDate,
        DailySalesReportNumber = Number,
        RecordNumber = CashTransfersCount
      };
    }

    public IFiscalClosedRecordInfo AddTicket(Ticket ticket, ICurrentDateProvider currentDateProvider)
    {
      if (ticket == null)
      {
        throw new ArgumentNullException(nameof(ticket));
      }

      // Adds the ticket's netto amount for each VAT category into the shared summary before the
      // other totals are updated.
      VatSummary.Add(ticket);

      // Rounding is split by sign: +0.02 adds 0.02 to roundingUp, -0.02 adds its absolute value
      // 0.02 to roundingDown, and zero changes neither.
      Money roundingAmount = ticket.RoundingAmount;
      if (roundingAmount.Amount > decimal.Zero)
      {
        roundingUp += roundingAmount;
      }
      else if (roundingAmount.Amount < decimal.Zero)
      {
        roundingDown += System.Math.Abs(roundingAmount.Amount);
      }

      // The pre-increment gives the first ticket record number 1.
      var ticketRecordNumber = ++ticketsCount;

      var currentSystemDate = currentDateProvider.GetCurrentDate();
      var dsrSerialNumber = FiscalMemorySerialNumber;

      discountAmount += ticket.DiscountAmount;
      discountCount += ticket.DiscountedItemsCount;

      negativeAmount += ticket.NegativeAmountNetto;
      negativeCount += ticket.NegativeItemsCount;

      returnAmount += ticket.RepaymentAmountNetto;
      returnCount += ticket.RepaymentItemsCount;

      // GrandTotal sums the netto totals without the rounding amount.
      GrandTotal += ticket.TotalAmountNetto;

      // The returned record carries the ticket number, this report's number, the current time and
      // the fiscal memory serial number.
      return new FiscalClosedRecordInfo(ticketRecordNumber, Number, currentSystemDate, dsrSerialNumber);
    }

    /// <summary>
    /// Fails when the report is already closed. Otherwise it stamps CloseDate with the provider's
    /// time and returns the closed report's fiscal summary.
    /// </summary>
    public DailySalesReportFiscalInfoContext Close(ICurrentDateProvider currentDateProvider)
    {
      if (!IsOpened)
      {
        throw new InvalidOperationException("Daily sales report must be opened to perform Close operation.");
      }

      CloseDate = currentDateProvider.GetCurrentDate();

      return AsDailySalesReportFiscalInfoContext();
    }

    private DailySalesReportFiscalInfoContext AsDailySalesReportFiscalInfoContext()
    {
      if (IsClosed == false)
      {
        throw new InvalidOperationException("Daily sales report must be closed.");
      }

      DailySalesReportFiscalInfo dsrFiscalInfo = AsDailySalesReportFiscalInfo();

      return new DailySalesReportFiscalInfoContext(Number, FiscalMemorySerialNumber, dsrFiscalInfo);
    }

    /// <summary>
    /// Builds the fiscal summary from the accumulated totals. Invalid and storno figures have no
    /// fields here and are always reported as zero in the report currency.
    /// </summary>
    private DailySalesReportFiscalInfo AsDailySalesReportFiscalInfo()
    {
      if (IsClosed == false)
      {
        throw new InvalidOperationException("Daily sales report must be closed.");
      }

      var currencyLabel = CurrencyLabel;
      var zeroMoney = new Money(decimal.Zero, currencyLabel);

      var vatIncomes = VatSummary.GetVatIncomes();

      return new DailySalesReportFiscalInfo
      {
        CloseDate = CloseDate.Value,
        DiscountAmount = DiscountAmount,
        DiscountCount = DiscountCount,
        GrandTotal = GrandTotal,
        InvalidAmount = zeroMoney,
        InvalidCount = 0,
        NegativeAmount = NegativeAmount,
        NegativeCount = NegativeCount,
        ReturnAmount = ReturnAmount,
        ReturnCount = ReturnCount,
        RoundingDown = RoundingDown,
        RoundingUp = RoundingUp,
        StornoAmount = zeroMoney,
        StornoCount = 0,
        TicketsCount = TicketsCount,
        VatIncomes = vatIncomes
      };
    }

    /// <summary>
    /// Starts an open report with every total at zero and a fresh VAT summary built from the given
    /// rates.
    /// </summary>
    public static DailySalesReport CreateEmpty(
      uint number,
      string fiscalMemorySerialNumber,
      string currencyLabel,
      DateTime openDate,
      VatRates vatRates
      )
    {
      var vatCategoriesSummary = new VatCategoriesSummary(vatRates, currencyLabel);

      return new DailySalesReport(number, fiscalMemorySerialNumber, currencyLabel, vatCategoriesSummary, openDate);
    }

    /// <summary>
    /// Rebuilds a report from a core model. FiscalInfo must be present, and its values overwrite
    /// the zeroes set by the constructor, while the cash transfer totals come from the core model
    /// itself.
    /// </summary>
    internal static DailySalesReport Create(Core.Models.DailySalesReport dsr)
    {
      if (dsr == null)
      {
        throw new ArgumentNullException(nameof(dsr));
      }

      if (dsr.FiscalInfo == null)
      {
        throw new ArgumentException("Closed daily sales report expected.", nameof(dsr));
      }

      var fiscalInfo = dsr.FiscalInfo;

      return new DailySalesReport(dsr.Number, dsr.FiscalMemorySerialNumber, dsr.CurrencyLabel, dsr.GetVatSummary(), dsr.OpenDate)
      {
        cashTransferBalance = dsr.GetCashTransferBalance(),
        cashTransfersCount = dsr.GetCashTransfersCount(),
        CloseDate = dsr.FiscalInfo?.CloseDate,
        discountAmount = fiscalInfo.DiscountAmount,
        discountCount = fiscalInfo.DiscountCount,
        GrandTotal = fiscalInfo.GrandTotal,
        negativeAmount = fiscalInfo.NegativeAmount,
        negativeCount = fiscalInfo.NegativeCount,
        returnAmount = fiscalInfo.ReturnAmount,
        returnCount = fiscalInfo.ReturnCount,
        ticketsCount = fiscalInfo.TicketsCount,
        roundingUp = fiscalInfo.RoundingUp,
        roundingDown = fiscalInfo.RoundingDown
      };
    }

    /// <summary>
    /// Rebuilds an open report from a stored DTO. CloseDate is null, and each stored decimal is
    /// wrapped as Money in the DTO's currency label.
    /// </summary>
    internal static DailySalesReport Create(DailySalesReportDto dto)
    {
      var currencyLabel = dto.CurrencyLabel;

      return new DailySalesReport(dto.Number, dto.FiscalMemorySerialNumber, currencyLabel, dto.GetVatSummary(), dto.OpenDate)
      {
        cashTransferBalance = new Money(dto.CashTransferBalance, currencyLabel),
        cashTransfersCount = dto.CashTransfersCount,
        CloseDate = null,
        discountAmount = new Money(dto.DiscountAmount, currencyLabel),
        discountCount = dto.DiscountCount,
        GrandTotal = new Money(dto.GrandTotal, currencyLabel),
        negativeAmount = new Money(dto.NegativeAmount, currencyLabel),
        negativeCount = dto.NegativeCount,
        returnAmount = new Money(dto.ReturnAmount, currencyLabel),
        returnCount = dto.ReturnCount,
        ticketsCount = dto.TicketsCount,
        roundingUp = new Money(dto.RoundingUp, currencyLabel),
        roundingDown = new Money(dto.RoundingDown, currencyLabel)
      };
    }
  }
}
