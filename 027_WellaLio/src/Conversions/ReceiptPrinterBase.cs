using System;
using System.Collections.Generic;
using System.Linq;
using App.Printing;
using App.Serialization;
using Cryptography.Mac.Operations;
using Folders;
using Keys;
using WellaLio;
using VatRates;
using BlockStorage;
using EscPosRendering;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;
using WellaLio.Core.Printing.Models;
using static App.Serialization.Resources;

namespace Conversions;

/// <summary>
/// Represents an abstract printer for formatting receipts.
/// </summary>
abstract class ReceiptPrinterBase: IdentityPrinterBase<ReceiptPrintFormat, App.Serialization.PrintDocument>
{
    /// <summary>
    /// This is read from the resources once per instance. Subclasses change the title by overriding
    /// TotalAmountTitle, not through this field.
    /// </summary>
    readonly string totalAmountTitle = FinalAmount;

    public ReceiptPrinterBase(ReceiptPrintFormat format)
        : base(format)
    {
    }

    /// <summary>
    /// Gets the total amount title.
    /// </summary>
    protected virtual string TotalAmountTitle
    {
        get { return totalAmountTitle; }
    }

    /// <summary>
    /// Determines whether the specified receipt type is supported by this printer.
    /// </summary>
    /// <param name="type">The type of receipt.</param>
    protected abstract bool CheckReceiptType(ReceiptType type);

    /// <summary>
    /// Creates a document that can be used to prepare the printing data.
    /// </summary>
    /// <returns>
    /// A new <see cref="PrintingBuffer"/> instance.
    /// </returns>
    protected virtual PrintingBuffer CreateHeader()
    {
        // PrintItems and PrintVatSummary read their width from the document created here, while
        // AppendReceiptData reads Options directly. An override that passes another width makes
        // the two disagree.
        return new(Options.CharactersPerLine);
    }

    /// <summary>
    /// Creates a new <see cref="ReceiptPrinterBase"/> instance for processing the receipt.
    /// </summary>
    /// <param name="format">The print format.</param>
    /// <param name="type">The type of receipt to be processed.</param>
    /// <returns>
    /// A new <see cref="ReceiptPrinterBase"/> instance that can be used to process the receipt.
    /// </returns>
    public static ReceiptPrinterBase Create(ReceiptPrintFormat format, ReceiptType type)
    {
        // CashRegister and Paragon share one printer, as do Invoice and InvoiceParagon. Any other
        // type throws NotSupportedException.
        return type switch
        {
            ReceiptType.CashRegister or ReceiptType.Paragon =>
                new ParagonReceiptBase(format),
            ReceiptType.Deposit =>
                new DepositReceiptBase(format),
            ReceiptType.Withdraw =>
                new WithdrawReceiptBase(format),
            ReceiptType.Invoice or ReceiptType.InvoiceParagon =>
                new App.Printing.InvoiceReceiptBase(format),
            ReceiptType.Invalid =>
                new InvalidReceiptBase(format),
            _ => throw new NotSupportedException(ReceiptFormatter_UnsupportedReceiptType),
        };
    }

    /// <summary>
    /// Creates a new <see cref="ReceiptPrinterBase"/> instance for processing the receipt using the alternative renderers.
    /// </summary>
    /// <param name="format">The print format.</param>
    /// <param name="type">The type of receipt to be printed.</param>
    /// <returns>
    /// A new <see cref="ReceiptPrinterBase"/> instance that can be used to process the receipt.
    /// </returns>
    public static ReceiptPrinterBase CreateCompat(ReceiptPrintFormat format, ReceiptType type)
    {
        // This maps the same types as Create, but to the renderer classes. Both switches must list
        // the same types.
        return type switch
        {
            ReceiptType.CashRegister or ReceiptType.Paragon =>
                new ParagonReceiptRenderer(format),
            ReceiptType.Deposit =>
                new DepositReceiptRenderer(format),
            ReceiptType.Withdraw =>
                new WithdrawReceiptRenderer(format),
            ReceiptType.Invoice or ReceiptType.InvoiceParagon =>
                new InvoiceReceiptRenderer(format),
            ReceiptType.Invalid =>
                new InvalidReceiptRenderer(format),
            _ => throw new NotSupportedException(ReceiptFormatter_UnsupportedReceiptType),
        };
    }

    /// <inheritdoc />
    public override PrintingOutput Render(App.Serialization.PrintDocument data)
    {
        PrintingBuffer formatter = CreateHeader();
        // The type is checked before anything is written, so a printer created for another type
        // fails with no partial output.
        ReceiptType receiptType = data.Request.Data.ReceiptType;

        if (!CheckReceiptType(receiptType))
        {
            throw new InvalidOperationException($"Invalid receipt type '{receiptType}'.");
        }

        ReceiptRegistrationRequestReceipt request = data.Request.Data;
        Identity identity = data.Identity;
        bool hasVatToDisplay = identity.IsTaxPayer;

        // The notices are written before the seller's identity and the receipt number, so they
        // head the printout.
        AddStatusHeader(formatter, data);
        PrintIdentity(formatter, identity);
        AppendReceiptData(formatter, request);
        PrintInvoiceNumber(formatter, request);

        //
        // Optional header text.
        //
        ReceiptText headerText = request.HeaderText;
        if (!string.IsNullOrEmpty(headerText))
        {
            formatter.PrintText(headerText, TextStyle.Default);
        }

        //
        // Process receipt items and generate the vat summary statement.
        //
        IReadOnlyList<ReceiptItem>? items = request.Items;
        // VAT letters are turned off for the whole receipt in three cases: a voucher application
        // that brings an amount to zero, an identity that is not a tax payer, or a null item list.
        // Turning them off also drops the VAT summary further down.
        bool containsVoucherAppliedAmounts = items?.ContainsVoucherApplicationResultingToZeroAmount() ?? false;
        bool printVatRateSymbols = hasVatToDisplay && items is not null && !containsVoucherAppliedAmounts;

        // Create a mapping between vat rates and their display symbols.
        VatRateLetters? vatRateSymbolMap = printVatRateSymbols ?
            new(VatRateInfo.FromRates(items!.Where(item => !(item.VatRate.IsNone)).Select(item => item.VatRate)))
            : null;

        // The letter map above is built only from items whose VAT rate is not None, so only
        // taxable rates get letters. The item section is skipped for both a null and an empty
        // list.
        if (items is not null && items.Count > 0)
        {
            PrintItems(formatter, items, printVatRateSymbols, vatRateSymbolMap);
        }

        // Rounding is printed ahead of the total. The rounding symbol is appended only when VAT
        // letters are printed.
        PrintTotals(formatter, request, printVatRateSymbols);
        PrintBody(formatter, data);

        VatRatesTaxSummary taxSummary;

        //
        // Print VAT summary statemenet.
        //
        if (printVatRateSymbols)
        {
            taxSummary = VatRatesTaxSummary.Create(items!);
            PrintVatSummary(formatter, items!, taxSummary, vatRateSymbolMap!);
        }

        PrintReceiptIdentifier(formatter, data);
        PrintReceiptId(formatter, data);
        // The OKP prints for registered and unregistered receipts alike, after the identifier and
        // ID lines.
        PrintOperator(formatter, data.Request.Data.OKP);

        PrintFooter(formatter, data);

        App.Serialization.ReceiptRecord record = App.Serialization.ReceiptRecord.FromRegistration(data);

        // The record's properties and a title with the receipt number go with the print data. The
        // document part (the verification barcode) closes it, after the footer.
        return BuildDocument(formatter
            .AddProperties(record.ToDictionary())
            .SetTitle($"{ReceiptFormatter_OnlineVerification}: {request.ReceiptNumber}"), data)
            .Build();
    }

    /// <summary>
    /// Adds the closing document part: the verification URL as a barcode.
    /// </summary>
    protected virtual PrintingBuffer BuildDocument(PrintingBuffer formatter, App.Serialization.PrintDocument data)
    {
        return formatter.AddBarcode(GenerateVerificationUrl(data), false);
    }

    /// <summary>
    /// Prints the invoice number section; the base receipt has none.
    /// </summary>
    protected virtual void PrintInvoiceNumber(PrintingBuffer formatter, ReceiptRegistrationRequestReceipt request)
    {
    }

    /// <summary>
    /// Prints the rounding ahead of the total amount.
    /// </summary>
    protected virtual void PrintTotals(PrintingBuffer formatter, ReceiptRegistrationRequestReceipt request, bool printVatRateSymbols)
    {
        PrintRoundingAmount(formatter, request, printVatRateSymbols);
        PrintTotalAmount(formatter, request);
    }

    /// <summary>
    /// Prints the receipt body: the payments.
    /// </summary>
    protected virtual void PrintBody(PrintingBuffer formatter, App.Serialization.PrintDocument data)
    {
        IReadOnlyList<ReceiptPayment>? payments = data.Request.Data.Payments;
        if (payments is not null && payments.Count > 0)
        {
            PrintPayments(formatter, payments);
        }
    }

    /// <summary>
    /// Prints the optional footer text.
    /// </summary>
    protected virtual void PrintFooter(PrintingBuffer formatter, App.Serialization.PrintDocument data)
    {
        ReceiptText footerText = data.Request.Data.FooterText;
        if (!string.IsNullOrEmpty(footerText))
        {
            //
            // Print empty line to separate the foote text from other data.
            //
            formatter.AddText();

            formatter.PrintText(footerText, TextStyle.Footer);
        }
    }

    /// <summary>
    /// Formats the total amount of the receipt.
    /// </summary>
    protected virtual string FormatTotal(App.Serialization.PrintDocument data)
    {
        return data.Request.Data.Amount.ToString(Options.FormatProvider) + $" {ReceiptFormatter_AmountSuffix}";
    }

    /// <summary>
    /// Generates the verification URL of the receipt.
    /// </summary>
    /// <param name="data">The document to be printed.</param>
    protected virtual string GenerateVerificationUrl(App.Serialization.PrintDocument data)
    {
        // App.Serialization and VatRates are both imported and each has a ReceiptIdExtensions
        // type, so the calls are fully qualified to avoid an ambiguous reference. The request is
        // first turned into a receipt ID, which is then formatted.
        return App.Serialization.ReceiptIdExtensions.FormatReceiptId(
            VatRates.ReceiptIdExtensions.ToReceiptId(data.Request.Data));
    }

    /// <summary>
    /// Adds the offline and simulated receipt notices to the specified document.
    /// </summary>
    /// <param name="formatter">The <see cref="PrintingBuffer"/> to which the notices will be added.</param>
    /// <param name="data">The document to be printed.</param>
    protected virtual PrintingBuffer AddStatusHeader(PrintingBuffer formatter, App.Serialization.PrintDocument data)
    {
        if (data is null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        if (formatter is null)
        {
            throw new ArgumentNullException(nameof(formatter));
        }

        // Unregistered receipts carry the offline notice and paragons the simulated-receipt
        // notice. Both can appear, with the offline notice first.
        if (!data.IsRegistered)
        {
            formatter.AddText(ReceiptFormatter_Offline, TextFormats.None, TextAlignment.Center);
        }

        if (data.Request.Data.Paragon)
        {
            formatter.AddText(ReceiptFormatter_SimulatedReceipt, TextFormats.None, TextAlignment.Center);
        }

        return formatter;
    }

    /// <summary>
    /// Adds the identification information to the specified formatter.
    /// <para>
    /// The identification section includes the receipt number and receipt issued date.
    /// </para>
    /// </summary>
    /// <param name="formatter">The <see cref="PrintingBuffer"/> to which the identification information will be added.</param>
    /// <param name="request">The <see cref="ReceiptRegistrationRequestReceipt"/> that contains the identification information.</param>
    void AppendReceiptData(PrintingBuffer formatter, ReceiptRegistrationRequestReceipt request)
    {
        if (request is null)
        {
            throw new ArgumentNullException(nameof(request));
        }

        if (formatter is null)
        {
            throw new ArgumentNullException(nameof(formatter));
        }

        IFormatProvider culture = Options.FormatProvider;

        int charactersPerLine = Options.CharactersPerLine;
        ReceiptNumber receiptNumber = request.ReceiptNumber;
        DateTimeOffset createDateTimeOffset = request.CreateDate;

        // The 40-character threshold chooses between two layouts. Wide lines hold label and date
        // on one line, formatted through the culture-aware resource string. Narrow lines split
        // them into two left-aligned lines. The narrow date uses the fixed dd.MM.yyyy HH:mm:ss
        // pattern followed by K, the offset from UTC, whatever the culture.
        if (charactersPerLine >= 40)
        {
            string receiptNumberLabel = string.Format(culture, ReceiptFormatter_ReceiptNumber, receiptNumber);
            var text = string.Format(culture, ReceiptFormatter_ReceiptDate, createDateTimeOffset);

            formatter.AddText(receiptNumberLabel, text, TextFormats.None);
        }
        else
        {
            formatter.AddText($"{ReceiptFormatter_ReceiptDateTime.ReceiptNumber}{receiptNumber}", TextFormats.None, TextAlignment.Left);
            formatter.AddText($"{ReceiptFormatter_ReceiptDateTime.ReceiptDate}{createDateTimeOffset:dd.MM.yyyy HH:mm:ss K}", TextFormats.None, TextAlignment.Left);
        }

        // The paragon number and issue date print only when the request is a paragon and a paragon
        // number is present. A paragon without one shows just the receipt number and date.
        if (request.Paragon)
        {
            if (request.ParagonNumber is not null)
            {
                ParagonNumber paragonNumber = request.ParagonNumber.Value;
                DateTimeOffset issueDateTimeOffset = request.IssueDate;

                if (charactersPerLine >= 40)
                {
                    string receiptIssueNumberLabel = string.Format(culture, ReceiptFormatter_ReceiptIssueNumber, paragonNumber);
                    string text = string.Format(culture, ReceiptFormatter_ReceiptDate, issueDateTimeOffset);

                    formatter.AddText(receiptIssueNumberLabel, text, TextFormats.None);
                }
                else
                {
                    formatter.AddText($"{ReceiptFormatter_ReceiptIssueDateTime.ReceiptNumber}{paragonNumber}", TextFormats.None, TextAlignment.Left);
                    formatter.AddText($"{ReceiptFormatter_ReceiptDateTime.ReceiptDate}{issueDateTimeOffset:dd.MM.yyyy HH:mm:ss K}", TextFormats.None, TextAlignment.Left);
                }
            }
        }
    }

    /// <summary>
    /// Prints the receipt items section.
    /// </summary>
    /// <param name="formatter">The <see cref="PrintingBuffer"/> used to format the receipt items.</param>
    /// <param name="items">The <see cref="IReadOnlyList{ReceiptItem}"/> containing the receipt items.</param>
    /// <param name="printVatRateSymbols">Indicates whether to print VAT rate symbols.</param>
    /// <param name="vatRateSymbolMap">The <see cref="VatRateLetters"/> containing VAT rate symbols.</param>
    protected virtual void PrintItems(PrintingBuffer formatter, IReadOnlyList<ReceiptItem> items, bool printVatRateSymbols, VatRateLetters? vatRateSymbolMap)
    {
        if (formatter is null)
        {
            throw new ArgumentNullException(nameof(formatter));
        }

        if (items is null)
        {
            throw new ArgumentNullException(nameof(items));
        }

        // An empty list returns before any header, so no empty section is printed when this is
        // called directly.
        if (items.Count is 0) // Nothing to do!
        {
            return;
        }

        string header = ReceiptItemsSectionHeader;
        string vatRateOrPriceHeader = ReceiptItemsSectionVatRateOrUnitPriceHeader;

        string characterPositionHeader = printVatRateSymbols
            ? vatRateOrPriceHeader
            : header;

        // When the line is exactly as wide as the header, the header alone fills it. Otherwise the
        // header row is built from the dash parts and a dash fill, using the VAT-or-unit-price
        // heading when letters are printed.
        if (formatter.CharactersPerLine == header.Length)
        {
            formatter.AddText(header, TextFormats.None, TextAlignment.Left);
        }
        else
        {
            formatter.AddText(ReceiptItemsSectionDashOne, '-', ReceiptItemsSectionDashThree + characterPositionHeader, TextFormats.None);
        }

        foreach (ReceiptItem receiptItem in items)
        {
            PrintItem(formatter, receiptItem, printVatRateSymbols, vatRateSymbolMap);
        }
    }

    /// <summary>
    /// Prints a receipt item.
    /// </summary>
    /// <param name="formatter">The <see cref="PrintingBuffer"/> used to format the receipt item.</param>
    /// <param name="item">The <see cref="ReceiptItem"/> to be formated.</param>
    /// <param name="printVatRateSymbols">Indicates whether to print vat rate symbols.</param>
    /// <param name="vatRateSymbolMap">The <see cref="VatRateLetters"/> used to retrieve vat rate symbol.</param>
    /// <exception cref="ArgumentNullException">
    /// <list type="bullet">
    /// <item><paramref name="printVatRateSymbols"/> is <see langword="true"/> and <paramref name="vatRateSymbolMap"/> is <see langword="null"/>; or</item>
    /// <item><paramref name="item"/> is <see langword="null"/>; or</item>
    /// <item><paramref name="formatter"/> is <see langword="null"/></item>
    /// </list>
    /// </exception>
    protected virtual void PrintItem(PrintingBuffer formatter, ReceiptItem item, bool printVatRateSymbols, VatRateLetters? vatRateSymbolMap)
    {
        if (formatter is null)
        {
            throw new ArgumentNullException(nameof(formatter));
        }

        if (item is null)
        {
            throw new ArgumentNullException(nameof(item));
        }

        if (printVatRateSymbols && vatRateSymbolMap is null)
        {
            throw new ArgumentNullException(nameof(vatRateSymbolMap), "'vatRateSymbolMap' must not be NULL if 'printVatRateSymbols' is TRUE.");
        }

        IFormatProvider culture = Options.FormatProvider;

        ReceiptItemName name = item.Name;
        Quantity quantity = item.Quantity;
        // When letters are off, a blank is passed in the symbol position, so the argument list is
        // the same for both format families.
        char vatRateSymbol = printVatRateSymbols ? vatRateSymbolMap!.GetLetter(item.VatRate) : ' ';
        Amount price = item.Price;
        UnitPriceAmount unitPrice = item.UnitPrice;
        ReferenceReceiptId? referenceReceiptId = item.ReferenceReceiptId;
        VoucherNumber? voucherCode = item.VoucherNumber;
        string quantityAndUnit;
        
        // Returned items and returned containers use their own format. The quantity amount is
        // negated before formatting, so an amount of -2 is passed as 2. The unit price is made
        // non-negative, so -1.50 becomes 1.50.
        if (item.Type is ReceiptItemType.Returned
            or ReceiptItemType.ReturnedContainer)
        {
            quantityAndUnit = string.Format(culture, ReceiptItemsSectionReturnedFormat, -quantity.Amount, quantity.Unit);

            //
            // Make the unit price positive since we already have a negative quantity.
            //
            unitPrice = (UnitPriceAmount) Math.Abs(unitPrice);
        }
        else
        {
            quantityAndUnit = quantity.ToString(culture);
        }

        // Only a Discount whose quantity is exactly 1 counts as voucher-discounted and gets its
        // own format. A Discount with any other quantity uses the default format.
        bool isVoucherDiscountedItem = item.Type is ReceiptItemType.Discount
                                        && quantity.Amount == decimal.One;
        string nameFormat;

        if (printVatRateSymbols)
        {
            nameFormat = isVoucherDiscountedItem
                ? ReceiptItemsSectionVoucherDiscountedFormatWithVat
                : ReceiptItemsSectionDefaultFormatWithVat;
        }
        else
        {
            nameFormat = isVoucherDiscountedItem
                ? ReceiptItemsSectionVoucherDiscountedFormat
                : ReceiptItemsSectionDefaultFormat;
        }

        string unitPriceFormatted = unitPrice.ToString(ReceiptItemsSectionUnitPriceFormat, culture);
        unitPriceFormatted = TextPadder.PadLeftWords(unitPriceFormatted, 9);

        string formattedItemData = string.Format(
            culture, nameFormat,
            quantityAndUnit,
            unitPriceFormatted,
            price,
            vatRateSymbol);

        // The name and a dash separator form the left part. Leading blanks of the formatted data
        // are trimmed, so the right part starts at its first character.
        formatter.AddText($"{name}{ReceiptItemsSectionDashThree}", formattedItemData.TrimStart(), TextFormats.None);

        if (!string.IsNullOrEmpty(item.Description))
        {
            // Print the description of the item since it has been provided.
            formatter.PrintText(item.Description!, TextStyle.Default);
        }

        if (!string.IsNullOrEmpty(referenceReceiptId))
        {
            // Indicate with what receipt have the current receipt referenced.
            formatter.AddText($"{ReceiptFormatter_ReferenceCodeInfoLabel}{referenceReceiptId}", TextFormats.None, TextAlignment.Left);
        }

        // The voucher code prints only for Voucher items with a non-empty number. Other item types
        // that carry a voucher number print nothing for it.
        if (item.Type is ReceiptItemType.Voucher
            && !string.IsNullOrEmpty(voucherCode))
        {
            // Print voucher code since the item represents a voucher application.
            formatter.AddText(ReceiptFormatter_EnterVoucherCodeInfoLabel, TextFormats.None, TextAlignment.Left)
                     .AddText($"{ReceiptFormatter_VoucherCodeInfoLabel}{voucherCode}", TextFormats.None, TextAlignment.Left);
        }
    }

    /// <summary>
    /// Prints the total amount of the receipt to the given <see cref="PrintingBuffer"/>.
    /// </summary>
    /// <param name="formatter">The <see cref="PrintingBuffer"/> to print the total amount to.</param>
    /// <param name="data">The <see cref="ReceiptRegistrationRequestReceipt"/> containing the receipt data.</param>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="formatter"/> is <see langword="null"/>; or
    /// <paramref name="data"/> is <see langword="null"/>
    /// </exception>
    protected virtual void PrintTotalAmount(PrintingBuffer formatter, ReceiptRegistrationRequestReceipt data)
    {
        if (formatter is null)
        {
            throw new ArgumentNullException(nameof(formatter));
        }

        if (data is null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        // The label comes from the overridable TotalAmountTitle, so subclasses can change the
        // wording without overriding this method.
        string labelText = TotalAmountTitle + ReceiptFormatter_ColonSymbol;
        string text = data.Amount.ToString(Options.FormatProvider) + $" {ReceiptFormatter_AmountSuffix}";
        const TextFormats format = TextFormats.Bold | TextFormats.DoubleWidth | TextFormats.DoubleHeight | TextFormats.Inverted;

        formatter.AddText(labelText, text, format);
    }

    /// <summary>
    /// Prints the rounding of the amount to be paid.
    /// </summary>
    /// <param name="formatter">The <see cref="PrintingBuffer"/> used to format the amount to be paid.</param>
    /// <param name="data">The <see cref="ReceiptRegistrationRequestReceipt"/> containing the receipt data.</param>
    /// <param name="includeRoundingSymbol">Indicates whether to include the rounding symbol in the formatted amount to be paid.</param>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="formatter"/> is <see langword="null"/>; or
    /// <paramref name="data"/> is <see langword="null"/>
    /// </exception>
    protected virtual void PrintRoundingAmount(PrintingBuffer formatter, ReceiptRegistrationRequestReceipt data, bool includeRoundingSymbol = false)
    {
        if (formatter is null)
        {
            throw new ArgumentNullException(nameof(formatter));
        }

        if (data is null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        RoundingAmount roundingAmount = data.RoundingAmount;

        // A zero rounding prints nothing, not even the blank line that comes before a non-zero
        // rounding.
        if (roundingAmount.IsZero)
        {
            return;
        }

        string text = roundingAmount.ToString($"{ReceiptFormatter_FormatZeroDecimals} {ReceiptFormatter_AmountSuffix}", Options.FormatProvider);

        if (includeRoundingSymbol)
        {
            text += $" {ReceiptFormatter_RoundingSymbol}";
        }

        formatter.AddEmptyLine()
                 .AddText(ReceiptFormatter_AmountToBePaid, text, TextFormats.None);
    }

    /// <summary>
    /// Prints the VAT rates tax summary statement.
    /// </summary>
    /// <param name="formatter">The <see cref="PrintingBuffer"/> used to format the VAT rates tax summary statement.</param>
    /// <param name="items">The <see cref="IReadOnlyList{ReceiptItem}"/> containing the receipt items.</param>
    /// <param name="taxSummary">The <see cref="VatRatesTaxSummary"/> containing the VAT rates tax summary.</param>
    /// <param name="vatRateSymbolMap">The <see cref="VatRateLetters"/> containing VAT rate symbols.</param>
    /// <exception cref="ArgumentNullException">
    /// <list type="bullet">
    /// <item><paramref name="formatter"/> is <see langword="null"/>; or</item>
    /// <item><paramref name="items"/> is <see langword="null"/>; or</item>
    /// <item><paramref name="taxSummary"/> is <see langword="null"/>; or</item>
    /// <item><paramref name="vatRateSymbolMap"/> is <see langword="null"/></item>
    /// </list>
    /// </exception>
    protected virtual void PrintVatSummary(PrintingBuffer formatter, IReadOnlyList<ReceiptItem> items, VatRatesTaxSummary taxSummary, VatRateLetters vatRateSymbolMap)
    {
        if (formatter is null)
        {
            throw new ArgumentNullException(nameof(formatter));
        }

        if (items is null)
        {
            throw new ArgumentNullException(nameof(items));
        }

        if (taxSummary is null)
        {
            throw new ArgumentNullException(nameof(taxSummary));
        }

        if (vatRateSymbolMap is null)
        {
            throw new ArgumentNullException(nameof(vatRateSymbolMap));
        }

        var vatRateTaxSummaries = taxSummary.GetTaxableTaxSummaries();
        int charactersPerLine = formatter.CharactersPerLine;

        // Only rates that at least one item actually uses are listed. They are ordered by their
        // letter, so the summary rows follow the same letters printed next to the items.
        var summaries = vatRateTaxSummaries
            .Where(summary => items.Any(item => item.VatRate == summary.VatRate))
            .Select(summary => new
            {
                Symbol = vatRateSymbolMap.GetLetter(summary.VatRate),
                TaxSummary = summary
            })
            .OrderBy(x => x.Symbol)
            .ToArray();

        IFormatProvider culture = Options.FormatProvider;

        // When no taxable rate is used, the whole rate table, including its total row, is left
        // out. The non-taxable section below can still print.
        if (summaries.Length != 0)
        {
            // Lines of 40 characters or more get a third column with the total amount per rate.
            // Narrower lines print only the base and the VAT amount.
            if (charactersPerLine >= 40)
            {
                formatter.AddText(ReceiptFormatter_VatRateTaxSummaryHeaderText, '-', ReceiptFormatter_VatRateTaxSummaryColumnHeaderText, TextFormats.None);

                foreach (var item in summaries)
                {
                    string labelText = string.Format(culture, ReceiptFormatter_VatRateSymbolText, item.Symbol, item.TaxSummary.VatRate);
                    string text = string.Format(culture, ReceiptFormatter_TaxSummaryText,
                                                item.TaxSummary.VatBase,
                                                item.TaxSummary.VatAmount,
                                                item.TaxSummary.TotalAmount);

                    formatter.AddText(labelText, text.TrimStart(), TextFormats.None);
                }

                string totalText = string.Format(culture, ReceiptFormatter_VatTotalSummaryText,
                                                       taxSummary.TotalVatBase,
                                                       taxSummary.TotalVatAmout,
                                                       taxSummary.TotalTaxableAmount);

                formatter.AddText(ReceiptFormatter_TotalSummaryText, totalText.TrimStart(), TextFormats.None);
            }
            else
            {
                formatter.AddText(ReceiptFormatter_VatRateTaxSummaryHeaderText, '-', ReceiptFormatter_VatRateTaxSummaryColumnHeaderDeprecatedText, TextFormats.None);

                foreach (var item in summaries)
                {
                    string labelText = string.Format(culture, ReceiptFormatter_VatRateSymbolText, item.Symbol, item.TaxSummary.VatRate);
                    string text = string.Format(culture, ReceiptFormatter_TaxSummaryDeprecatedText,
                                                item.TaxSummary.VatBase,
                                                item.TaxSummary.VatAmount);

                    formatter.AddText(labelText, text.TrimStart(), TextFormats.None);
                }

                string totalText = string.Format(culture, ReceiptFormatter_VatTotalSummaryDeprecatedText,
                                                       taxSummary.TotalVatBase,
                                                       taxSummary.TotalVatAmout);

                formatter.AddText(ReceiptFormatter_TotalSummaryText, totalText.TrimStart(), TextFormats.None);
            }
        }

        // Items with no VAT rate have no letter and no entry in the rate summary, so they are
        // summarised separately here.
        bool hasOtherAmounts = items.Any(item => item.VatRate == VatRate.None);

        if (hasOtherAmounts)
        {
            if (charactersPerLine >= 40)
            {
                formatter.AddText(ReceiptFormatter_NotTaxableTaxSummaryHeaderText, '-', ReceiptFormatter_NotTaxableTaxSummaryColumnHeaderText, TextFormats.None);
            }
            else
            {
                formatter.AddText(ReceiptFormatter_NotTaxableTaxSummaryHeaderText, '-', ReceiptFormatter_NotTaxableTaxSummaryColumnHeaderDeprecatedText, TextFormats.None);
            }

            // Every Discount item lands in the positive group whatever the sign of its price.
            // Negative-price items of any other type go to the negative group, and a non-discount
            // item priced exactly zero lands in neither. Example: a sale of quantity 2 at 10.00, a
            // Discount of -1.00 and a return of quantity -1 at -5.00 give three rows. The positive
            // row is 2 and 9.00, the negative row is 1 and -5.00, and the total row is 3 and 4.00.
            List<ReceiptItem> positiveAmounts = items.Where(item => item.VatRate == VatRate.None
                                                                     && (item.Price.IsPositive || item.Type is ReceiptItemType.Discount))
                                                     .ToList();

            // Discount items add to the positive amount but not to its quantity, so a discount
            // never raises the count shown.
            decimal positiveAmountsTotalQuantitiy = positiveAmounts.Where(index => index.Type is not ReceiptItemType.Discount)
                                                                   .Sum(item => (decimal) item.Quantity);

            decimal positiveAmountsTotal = positiveAmounts.Sum(item => (decimal) item.Price);

            if (positiveAmounts.Count > 0)
            {
                string text = string.Format(culture, ReceiptFormatter_VatPositiveSummaryText,
                                                positiveAmountsTotalQuantitiy,
                                                positiveAmountsTotal);

                formatter.AddText(ReceiptFormatter_PositiveDiscountsSummaryText, text.TrimStart(), TextFormats.None);
            }

            List<ReceiptItem> negativeAmounts = items.Where(item => item.VatRate == VatRate.None
                                                                     && item.Price.IsNegative
                                                                     && item.Type is not ReceiptItemType.Discount)
                                                     .ToList();

            // The quantity sum is negated, so a quantity of -1 prints as 1. The combined row below
            // then adds it to the positive count rather than subtracting it.
            decimal negativeAmountsTotalQuantitiy = -negativeAmounts.Sum(item => (decimal) item.Quantity);
            decimal negativeAmountsTotal = negativeAmounts.Sum(item => (decimal) item.Price);

            if (negativeAmounts.Count > 0)
            {
                string text = string.Format(culture, ReceiptFormatter_VatPositiveSummaryText,
                                                negativeAmountsTotalQuantitiy,
                                                negativeAmountsTotal);

                formatter.AddText(ReceiptFormatter_NegativeDiscountsSummaryText, text.TrimStart(), TextFormats.None);
            }

            if (positiveAmounts.Count > 0 && negativeAmounts.Count > 0)
            {
                decimal totalQuantity = positiveAmountsTotalQuantitiy + negativeAmountsTotalQuantitiy;
                decimal total = positiveAmountsTotal + negativeAmountsTotal;

                string text = string.Format(culture, ReceiptFormatter_VatPositiveSummaryText,
                                                totalQuantity,
                                                total);

                formatter.AddText(ReceiptFormatter_TotalSummaryText, text.TrimStart(), TextFormats.None);
            }
        }
    }

    /// <summary>
    /// Prints the receipt payments to the specified <see cref="PrintingBuffer"/>.
    /// </summary>
    /// <param name="formatter">The <see cref="PrintingBuffer"/> to print the payments to.</param>
    /// <param name="payments">The <see cref="IReadOnlyList{ReceiptPayment}"/> containing the receipt payments.</param>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="formatter"/> is <see langword="null"/>; or
    /// <paramref name="payments"/> is <see langword="null"/>
    /// </exception>
    protected virtual void PrintPayments(PrintingBuffer formatter, IReadOnlyList<ReceiptPayment> payments)
    {
        if (formatter is null)
        {
            throw new ArgumentNullException(nameof(formatter));
        }

        if (payments is null)
        {
            throw new ArgumentNullException(nameof(payments));
        }

        if (payments.Count is 0) // Nothing to do!
        {
            return;
        }

        foreach (var payment in payments)
        {
            PrintPayment(formatter, payment);
        }
    }

    /// <summary>
    /// Prints the information of a <see cref="ReceiptPayment"/>.
    /// </summary>
    /// <param name="formatter">The <see cref="PrintingBuffer"/> used to format the receipt payment.</param>
    /// <param name="payment">The <see cref="ReceiptPayment"/> to be formatted.</param>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="formatter"/> is <see langword="null"/>; or
    /// <paramref name="payment"/> is <see langword="null"/>
    /// </exception>
    protected virtual void PrintPayment(PrintingBuffer formatter, ReceiptPayment payment)
    {
        if (formatter is null)
        {
            throw new ArgumentNullException(nameof(formatter));
        }

        if (payment is null)
        {
            throw new ArgumentNullException(nameof(payment));
        }

        // Payment amounts always show two decimals with the configured culture's separator. For
        // example, 12.5 prints as 12.50 or 12,50.
        string text = string.Format(Options.FormatProvider, "{0:0.00}", payment.Amount);
        
        formatter.AddText(payment.Name, text, TextFormats.None);
    }

    /// <summary>
    /// Prints the receipt identifier code and, if configured, the receipt ID barcode.
    /// </summary>
    /// <param name="formatter">The <see cref="PrintingBuffer"/> to print to.</param>
    /// <param name="data">The document to be printed.</param>
    protected virtual void PrintReceiptIdentifier(PrintingBuffer formatter, App.Serialization.PrintDocument data)
    {
        if (formatter is null)
        {
            throw new ArgumentNullException(nameof(formatter));
        }

        if (data is null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        // A registered receipt takes its QR content from the registration result. An unregistered
        // one takes it from the request.
        NonEmptyString codeText = data.IsRegistered
                       ? ReceiptIdentifiers.FromResult(data.Result)
                       : ReceiptIdentifiers.FromRequest(data.Request);

        formatter.AddQrCode(codeText, TextAlignment.Center);
        formatter.AddText(ReceiptFormatter_VerifyOnlineLabel, TextFormats.None, TextAlignment.Center);
        formatter.AddText();

        // ITF-14 encodes digits only. It is used for the ID of a registered receipt, while the OKP
        // of an unregistered receipt goes through Code 128.
        if (Options.PrintReceiptIdBarcode)
        {
            string barcodeContent = data.IsRegistered
                                     ? data.Result.ReceiptData.Id.ToString()
                                     : data.Request.Data.OKP.ToString();

            BarcodeType barcodeType = data.IsRegistered
                                       ? BarcodeType.Itf14
                                       : BarcodeType.Code128;

            var code128 = new Barcode2(barcodeContent,
                                       barcodeType,
                                       BarcodeHriPosition.None,
                                       null,
                                       BarcodeElementWidth.UltraThin);
            formatter.AddBarcode(code128);
            formatter.AddText();
        }
    }

    /// <summary>
    /// Prints the receipt ID of a registered receipt, or the signature of an unregistered one.
    /// </summary>
    /// <param name="formatter">The <see cref="PrintingBuffer"/> to print to.</param>
    /// <param name="data">The document to be printed.</param>
    protected virtual void PrintReceiptId(PrintingBuffer formatter, App.Serialization.PrintDocument data)
    {
        if (formatter is null)
        {
            throw new ArgumentNullException(nameof(formatter));
        }

        if (data is null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        // A registered receipt shows the ID from the result. An unregistered one shows the PKP
        // from the request in its place.
        if (data.IsRegistered)
        {
            formatter.AddText($"{ReceiptFormatter_GarleLiaReceiptIdInfoLabel}{data.Result.ReceiptData.Id}", TextFormats.None, TextAlignment.Left);
        }
        else
        {
            formatter.AddText($"{ReceiptFormatter_PKPInfoLabel}{data.Request.Data.PKP}", TextFormats.None, TextAlignment.Left);
        }
    }

    /// <summary>
    /// Prints the fingerprint of the receipt.
    /// </summary>
    /// <param name="formatter">The <see cref="PrintingBuffer"/> to print to.</param>
    /// <param name="okp">The fingerprint of the receipt.</param>
    protected virtual void PrintOperator(PrintingBuffer formatter, OKP okp)
    {
        if (formatter is null)
        {
            throw new ArgumentNullException(nameof(formatter));
        }

        if (okp is null)
        {
            throw new ArgumentNullException(nameof(okp));
        }

        formatter.AddText($"{ReceiptFormatter_OKPInfoLabel}{okp}", TextFormats.None, TextAlignment.Left);
    }
}
