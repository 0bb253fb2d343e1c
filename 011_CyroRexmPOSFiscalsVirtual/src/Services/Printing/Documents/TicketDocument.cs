/*
 * Renders one sales ticket as ESC/POS bytes for a receipt printer. GetHeader, GetBody and
 * GetFooter supply the document's sections. The header holds a drawer-opening command, optional
 * header text and the record header. The body holds the item lines, the total, a discount summary,
 * an optional VAT summary and the payments; the footer is assembled from form options, fiscal
 * settings and delivery details. GetBytes takes the base output and repeats it when a copy is
 * requested, and the item and sum lines are formatted with InvariantCulture through ByteCollection
 * using the document's Encoding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.ByteArray;
using CyroRex.EscPos;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Primitives;
using CyroRex.mPOS.Fiscals.Virtual.Extensions;
using CyroRex.mPOS.Fiscals.Virtual.Models;
using CyroRex.mPOS.Fiscals.Virtual.Resources;
using CyroRex.Common.Extensions;
using VatRates = CyroRex.mPOS.Fiscals.Virtual.Models.VatRates;

namespace CyroRex.mPOS.Fiscals.Virtual.Services.Printing.Documents
{
  internal class TicketDocument : Document
  {
    /// <summary>
    /// Item lines written in GetItems are 42 characters wide, matching this header's columns for
    /// quantity, unit price, VAT symbol and sum.
    /// </summary>
    private static readonly string ItemsHeader = "--množstvo-----------j.cena-DPH------suma-";
    private static readonly string PaymentsHeader = "-- PLATIDLÁ ------------------------------";

    private readonly Ticket ticket;
    private readonly VatRates vatRates;
    private readonly IFiscalClosedRecordInfo recordInfo;
    private readonly string documentName;
    private readonly DocumentPrintOptions options;
    private readonly TicketFormOptions ticketFormOptions;

    public TicketDocument(Ticket ticket,
                          VatRates vatRates,
                          IFiscalClosedRecordInfo recordInfo,
                          DocumentPrintOptions options,
                          TicketFormOptions ticketFormOptions)
    {
      this.ticket = ticket ?? throw new ArgumentNullException(nameof(ticket));
      this.vatRates = vatRates ?? throw new ArgumentNullException(nameof(vatRates));
      this.recordInfo = recordInfo ?? throw new ArgumentNullException(nameof(recordInfo));
      this.options = options ?? throw new ArgumentNullException(nameof(options));
      this.ticketFormOptions = ticketFormOptions ?? throw new ArgumentNullException(nameof(ticketFormOptions));
      // Example: record number 42 gives the name "Ticket #42".
      documentName = string.Format("Ticket #{0}", recordInfo.RecordNumber);
    }

    public override string Name => documentName;

    public override byte[] GetBytes()
    {
      var ticketBytes = base.GetBytes();

      // When a copy is requested, the complete byte sequence is appended to itself, so header
      // commands such as the drawer pulse are sent twice as well.
      if (options.PrintTicketCopy)
      {
        // This is the copy ticket.
        List<byte> ticketBytesList = new List<byte>();
        ticketBytesList.AddRange(ticketBytes);
        ticketBytesList.AddRange(ticketBytes);

        ticketBytes = ticketBytesList.ToArray();
      }

      return ticketBytes;
    }

    protected override IEnumerable<byte> GetHeader()
    {
      // The drawer pulse command is emitted before any text, so it reaches the printer first.
      ByteCollection resultContent = new ByteCollection(Encoding)
                                     .AddRange(EscPosPrinter.OpenDrawer(DrawerConnector.ConnectorPin2,
                                                                        time1: 50,
                                                                        time2: 250)); // Buzzer

      ReceiptText headerText = options.Header;
      // A null header is skipped, but the record header from recordInfo is always added.
      if (headerText != null)
      {
        resultContent.AddLine(headerText);
      }

      resultContent.AddRange(GetRecordHeader(recordInfo));

      return resultContent.GetBytes();
    }

    protected override IEnumerable<byte> GetBody()
    {
      ByteCollection resultContent = new ByteCollection(Encoding)
                                     .AddRange(GetItems())
                                     .AddRange(GetTotalSum())
                                     .AddRange(GetDiscountSummary())
                                     ;

      if (options.PrintVatSummary)
      {
        resultContent.AddRange(GetVatSummary());
      }

      resultContent.AddRange(GetPayments());

      return resultContent.GetBytes();
    }

    protected override IEnumerable<byte> GetFooter()
    {
      // The composed footer text follows a separator line, and the base document footer comes
      // after it.
      var ticketFooter = ComposeFooter(ticket, ticketFormOptions, options.Footer);

      return new ByteCollection(Encoding)
             .AddLine(Separator)
             .AddLine(ticketFooter)
             .AddRange(base.GetFooter())
             .GetBytes();
    }

    /// <summary>
    /// Builds the footer text in this order: fixed form text, then either the fiscal-settings
    /// template or a default table-and-employee footer, then delivery or take-away details. All of
    /// it sits inside an optional double-size font, which is reset to CharacterFontA at the end so
    /// later output prints normally.
    /// </summary>
    private IEnumerable<byte> ComposeFooter(Ticket ticket, TicketFormOptions formOptions, string footerFromFiscalSettings)
    {
      if (ticket == null)
      {
        throw new ArgumentNullException(nameof(ticket));
      }

      if (formOptions == null)
      {
        throw new ArgumentNullException(nameof(formOptions));
      }

      var result = new ByteCollection(Encoding);

      // Set double height and double with style.
      bool isDoubleFontSizeEnabled = options.IsFooterDoubleHeightAndWithEnabled;
      if (isDoubleFontSizeEnabled)
      {
        result.AddRange(EscPosPrinter.SetFontStyle(FontStyle.DoubleHeight | FontStyle.DoubleWidth));
      }

      ReceiptText fixedFooter = formOptions.FooterText;
      if (!string.IsNullOrEmpty(fixedFooter))
      {
        result.AddLine(fixedFooter);
      }

      // A null or empty template from fiscal settings falls back to the default footer.
      if (string.IsNullOrEmpty(footerFromFiscalSettings))
      {
        result.AddRange(ComposeDefaultFooter(ticket));
      }
      else
      {
        result.AddRange(ResolveTemplate(footerFromFiscalSettings, ticket));
      }

      if (TryGetDeliveryOrTakeAwayInfo(ticket, out var deliveryOrTakeAwayInfo))
      {
        result.AddLine(deliveryOrTakeAwayInfo);
      }

      if (isDoubleFontSizeEnabled)
      {
        // Return the default (normal) font style.
        result.AddRange(EscPosPrinter.SetFontStyle(FontStyle.CharacterFontA));
      }

      return result.GetBytes();
    }

    /// <summary>
    /// Returns details only for tickets that have a customer and a Delivery or TakeAway purchase
    /// type. The address line is added only for Delivery with a known address.
    /// </summary>
    private static bool TryGetDeliveryOrTakeAwayInfo(Ticket ticket, out string result)
    {
      if (ticket.HasCustomer == false ||
          (ticket.PurchaseType != PurchaseType.Delivery &&
           ticket.PurchaseType != PurchaseType.TakeAway
          ))
      {
        result = null;
        return false;
      }

      CustomerInfo customer = ticket.Customer;
      Address address = customer.Address;
      Contact contact = customer.Contact;
      PurchaseType ticketPurchaseType = ticket.PurchaseType;

      string title = (ticketPurchaseType == PurchaseType.Delivery) ? "Rozvoz" : "Osobný odber";

      result = "";
      result += Environment.NewLine;
      result += $"*** {title} ***{Environment.NewLine}";
      result += $"Meno: {customer.Name}{Environment.NewLine}";
      if (contact != null)
      {
        // The contact line is written when any of mobile, phone or email is non-empty; ?? picks
        // Phone only when Mobile is null.
        if (string.IsNullOrEmpty(contact.Mobile) == false ||
            string.IsNullOrEmpty(contact.Phone) == false ||
            string.IsNullOrEmpty(contact.Email) == false)
        {
          result += $"Kontakt: {contact.Mobile ?? contact.Phone} {contact.Email}{Environment.NewLine}";
        }
      }

      if (ticketPurchaseType == PurchaseType.Delivery && address != null)
      {
        result += $"Adresa: {address.Street} {address.City} {address.ZipCode}{Environment.NewLine}";
      }
      result += $"***";
      result += Environment.NewLine;

      return true;
    }

    /// <summary>
    /// Fills the resource formats for table name and employee name with invariant culture and ends
    /// with a blank line.
    /// </summary>
    private static string ComposeDefaultFooter(Ticket ticket)
    {
      var footerBuilder = new System.Text.StringBuilder();

      var invariant = System.Globalization.CultureInfo.InvariantCulture;
      footerBuilder.AppendFormat(invariant, TicketMessages.TicketFooterTableNameFormat, ticket.Name);
      footerBuilder.AppendLine();
      footerBuilder.AppendFormat(invariant, TicketMessages.TicketFooterEmployeeNameFormat, ticket.Employee.Name);
      footerBuilder.AppendLine();
      footerBuilder.AppendLine();

      return footerBuilder.ToString();
    }

    /// <summary>
    /// Placeholders are replaced literally and case-sensitively. With no customer, the
    /// customer-name placeholder is removed, since String.Replace treats a null replacement as
    /// empty. Example: "Table $ticket.name$" with name 5 gives "Table 5".
    /// </summary>
    private string ResolveTemplate(string template, Ticket ticket)
    {
      if (ticket == null)
      {
        throw new ArgumentNullException(nameof(ticket));
      }

      if (string.IsNullOrEmpty(template))
      {
        return template;
      }

      return template
                   .Replace("$ticket.name$", ticket.Name)
                   .Replace("$ticket.customer.name$", ticket.Customer?.Name)
                   .Replace("$ticket.employee.name$", ticket.Employee.Name)
                   ;
    }

    private IEnumerable<byte> GetItems()
    {
      // An empty ticket produces no bytes at all, not even the column header.
      if (ticket.IsEmpty)
      {
        return Enumerable.Empty<byte>();
      }

      ByteCollection result = new ByteCollection(Encoding).AddLine(ItemsHeader);

      var globalDiscountRate = ticket.DiscountRate;
      foreach (TicketItem item in ticket.Items)
      {
        // Each item prints its description, or its PLU name when the description is empty,
        // followed by a quantity and price line.
        TicketItemPlu plu = item.Plu;

        // Description Text
        string itemsText = string.IsNullOrEmpty(plu.Description) ? plu.Name : plu.Description;
        byte vatCategory = plu.VatInfo.Category;
        // The quantity and price line right-aligns quantity to width 10 with three decimals and
        // prices to width 12 with two; a quantity of 2.5 prints as "     2.500".
        result.AddLine(itemsText);

        // Quantity, Unit, Price, Total price
        result.AddFormatLine(InvariantCulture,
                             "{0,10:N3} {1,-3} {2,12:N2} {3,1} {4,12:N2}",
                             item.Quantity.Amount,
                             item.Quantity.Unit,
                             item.UnitPriceBrutto.Amount,
                             GetVatCategorySymbol(vatCategory),
                             item.TotalPriceBrutto.Amount);

        // Discount
        if (plu.IsDiscountAllowed && item.HasDiscount)
        {
          // A discount line is printed only when the PLU allows discounts and the item has one. It
          // shows the item's rate, the netto unit price for the ticket-wide discount rate, and the
          // discount negated, so 0.30 prints as -0.30.
          Math.Money unitPriceWithoutDiscount = item.GetUnitPriceNetto(globalDiscountRate);
          Math.Money discountAmount = item.DiscountAmount * decimal.MinusOne;

          result.AddFormatLine(InvariantCulture,
                               "{0,-5} {1,-6:N2}% {2,13:N2} {3,1} {4,12:N2}",
                               "zľava",
                               item.DiscountRate,
                               unitPriceWithoutDiscount.Amount,
                               GetVatCategorySymbol(vatCategory),
                               discountAmount.Amount);
        }
      }

      return result.GetBytes();
    }

    private IEnumerable<byte> GetTotalSum()
    {
      // The printed sum adds rounding to the netto total: netto 10.02 with rounding -0.02 prints
      // SUMA 10.00.
      Math.Money rounding = ticket.RoundingAmount;
      Math.Money total = ticket.TotalAmountNetto + rounding;
      FontStyle fontSizeStyle = FontStyle.DoubleWidth | FontStyle.DoubleHeight | FontStyle.Emphasized;

      ByteCollection result = new ByteCollection(Encoding);

      // The rounding line appears only for non-zero rounding, with the currency label cropped to
      // three characters.
      if (rounding.Amount != 0)
      {
        result.AddFormatLine(InvariantCulture,
                             "{0,-23} {1,14:N2} {2,3}",
                             "Zaokhrúhlenie:",
                             rounding.Amount,
                             rounding.CurrencyLabel.Crop(3)
                            );
      }

      // The sum is printed in double-size emphasized style and the font is then reset to
      // CharacterFontA; unlike the other lines, its currency label is not cropped.
      result.AddRange(EscPosPrinter.SetFontStyle(fontSizeStyle))
            .AddFormatLine(InvariantCulture,
                           "{0,-5}{1,12:N2} {2,3}",
                           "SUMA:",
                           total.Amount,
                           total.CurrencyLabel
                          )
            .AddRange(EscPosPrinter.SetFontStyle(FontStyle.CharacterFontA))
            ;

      return result.GetBytes();
    }

    private IEnumerable<byte> GetDiscountSummary()
    {
      // Tickets without a discount get no summary section.
      if (ticket.HasDiscount == false)
      {
        return Enumerable.Empty<byte>();
      }

      // Shows the brutto total and the discount as a negative value, so a 2.00 discount prints as
      // -2.00.
      Math.Money totalAmountWithoutDiscount = ticket.TotalAmountBrutto;
      Math.Money discountAmount = ticket.DiscountAmount;

      return new ByteCollection(Encoding)
             .AddLine(Separator)
             .AddFormatLine(InvariantCulture,
                            "{0,-23} {1,14:N2} {2,3}",
                            "Suma bez zľavy:",
                            totalAmountWithoutDiscount.Amount,
                            totalAmountWithoutDiscount.CurrencyLabel.Crop(3)
                           )
             .AddFormatLine(InvariantCulture,
                            "{0,-23} {1,14:N2} {2,3}",
                            "Zľava celkom:",
                            discountAmount.Amount * decimal.MinusOne,
                            discountAmount.CurrencyLabel.Crop(3)
                           )
             .GetBytes();
    }

    private IEnumerable<byte> GetVatSummary()
    {
      // The VAT breakdown is computed from the ticket with the configured rates and printed by the
      // other GetVatSummary overload.
      var vatSummary = ticket.GetVatSummary(vatRates);
      return new ByteCollection(Encoding)
                .AddLine(Separator)
                .AddRange(GetVatSummary(vatSummary))
                .GetBytes();
    }

    private IEnumerable<byte> GetPayments()
    {
      // No payments means no payments header either. Otherwise each payment gets one 42-character
      // line with its description, amount and cropped currency label.
      if (ticket.HasPayments == false)
      {
        return Enumerable.Empty<byte>();
      }

      ByteCollection result = new ByteCollection(Encoding).AddLine(PaymentsHeader);

      foreach (TicketPayment payment in ticket.Payments)
      {
        result.AddFormatLine(InvariantCulture,
                             "{0, -23} {1, 14:N2} {2,3}",
                             payment.PaymentType.Description,
                             payment.Amount.Amount,
                             payment.Amount.CurrencyLabel.Crop(3)
                            );
      }

      return result.GetBytes();
    }
  }
}
