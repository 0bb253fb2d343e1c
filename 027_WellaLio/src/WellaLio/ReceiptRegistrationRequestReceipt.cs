/*
 * Holds the body of a receipt sent for registration in read-only fields copied from a data object.
 * The constructor validates that data first and throws on the first error, then copies every
 * field, taking deep clones of the invoice number, DIC, ICDPH, ICO, cash register code and the
 * item and payment lists. The properties only read those copies, three of them overriding members
 * of the registration data base. Equality chains field comparisons with lists compared
 * element-wise, and the == and != operators route to the same static Equals.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using WellaLio.Core.Data;

namespace WellaLio
{
  /// <summary>
  /// Represents a receipt registration request.
  /// </summary>
  [SuppressMessage("Style", "MA0048: Názov súboru musí zodpovedať názvu typu", Justification = "<Pending>")]
  public sealed class ReceiptRegistrationRequestReceipt : RegistrationRequestData, IEquatable<ReceiptRegistrationRequestReceipt>
  {
    // Receipt Body
    private readonly ReceiptType _receiptType;
    private readonly Amount _amount;
    private readonly RoundingAmount _roundingAmount;
    private readonly DateTimeOffset _issueDate;
    private readonly DateTimeOffset _createDate;
    private readonly ReceiptNumber _receiptNumber;
    private readonly InvoiceNumber? _invoiceNumber;
    private readonly ParagonNumber? _paragonNumber;
    private readonly DistinguishedNameParts _dic;
    private readonly ICDPH? _icdph;
    private readonly ICO? _ico;
    private readonly ORPCode _cashRegisterCode;
    private readonly bool _paragon;
    private readonly Amount? _basicVatAmount;
    private readonly Amount? _reducedVatAmount;
    private readonly Amount? _secondReducedVatAmount;
    private readonly Amount? _taxFreeAmount;
    private readonly Amount? _nonTaxableAmount;
    private readonly Amount? _taxBaseBasic;
    private readonly Amount? _taxBaseReduced;
    private readonly Amount? _taxBaseSecondReduced;
    /// <summary>
    /// Item and payment lists may be null when the data supplied none.
    /// </summary>
    private readonly IReadOnlyList<ReceiptItem>? _items;
    private readonly ReceiptFingerprint _okp;
    private readonly SignedPayload _pkp;
    private readonly IReadOnlyList<ReceiptPayment>? _payments;
    private readonly ReceiptText? _headerText;
    private readonly ReceiptText? _footerText;

    /// <summary>
    /// Throws ArgumentNullException for null data and an ArgumentException naming the first
    /// validation error; no field is assigned before Validate passes.
    /// </summary>
    public ReceiptRegistrationRequestReceipt(ReceiptRegistrationRequestReceiptData data)
    {
      if (data == null) throw new ArgumentNullException(nameof(data));

      var result = data.Validate();
      if (result.HasErrors)
      {
        // Only the first error's message goes into the exception text; any further errors are not
        // reported.
        var error = result.Errors.First();
        throw new ArgumentException(@"Failed to validate receipt: " + error.Message + ".", nameof(data));
      }

      // Receipt body
      _amount = data.Amount;
      _roundingAmount = data.RoundingAmount;
      // IssueDate and CreateDate are stored separately and both take part in hashing and equality.
      _issueDate = data.IssueDate;
      _createDate = data.CreateDate;
      _receiptNumber = data.ReceiptNumber;
      // Optional identifiers are cloned only when present, via ?.; amounts, dates, receipt and
      // paragon numbers, OKP, PKP and the texts are assigned as given.
      _invoiceNumber = data.InvoiceNumber?.DeepClone();
      _paragonNumber = data.ParagonNumber;
      _dic = data.DIC.DeepClone();
      _icdph = data.ICDPH?.DeepClone();
      _ico = data.ICO?.DeepClone();
      _cashRegisterCode = data.CashRegisterCode.DeepClone();
      _paragon = data.Paragon;
      _basicVatAmount = data.BasicVatAmount;
      _reducedVatAmount = data.ReducedVatAmount;
      _secondReducedVatAmount = data.SecondReducedVatAmount;
      _taxFreeAmount = data.TaxFreeAmount;
      _nonTaxableAmount = data.NonTaxableAmount;
      _receiptType = data.ReceiptType;
      _taxBaseBasic = data.TaxBaseBasic;
      _taxBaseReduced = data.TaxBaseReduced;
      _taxBaseSecondReduced = data.TaxBaseSecondReduced;
      // A null item or payment list stays null here instead of becoming an empty list.
      _items = data.Items?.DeepClone();
      _okp = data.OKP;
      _pkp = data.PKP;
      _payments = data.Payments?.DeepClone();
      _headerText = data.HeaderText;
      _footerText = data.FooterText;
    }

    // Receipt Body

    public ReceiptType ReceiptType => _receiptType;
    public Amount Amount => _amount;
    public RoundingAmount RoundingAmount => _roundingAmount;
    public DateTimeOffset IssueDate => _issueDate;
    /// <summary>
    /// CreateDate, DIC and CashRegisterCode override base members, so code holding the general
    /// registration data reads the receipt's values.
    /// </summary>
    public override DateTimeOffset CreateDate => _createDate;
    public ReceiptNumber ReceiptNumber => _receiptNumber;
    public InvoiceNumber? InvoiceNumber => _invoiceNumber;
    public ParagonNumber? ParagonNumber => _paragonNumber;
    public override DistinguishedNameParts DIC => _dic;
    public ICDPH? ICDPH => _icdph;
    public ICO? ICO => _ico;
    public override ORPCode CashRegisterCode => _cashRegisterCode;
    public bool Paragon => _paragon;
    public Amount? BasicVatAmount => _basicVatAmount;
    public Amount? ReducedVatAmount => _reducedVatAmount;
    public Amount? SecondReducedVatAmount => _secondReducedVatAmount;
    public Amount? TaxFreeAmount => _taxFreeAmount;
    public Amount? NonTaxableAmount => _nonTaxableAmount;
    public Amount? TaxBaseBasic => _taxBaseBasic;
    public Amount? TaxBaseReduced => _taxBaseReduced;
    public Amount? TaxBaseSecondReduced => _taxBaseSecondReduced;
    public IReadOnlyList<ReceiptItem>? Items => _items;
    public ReceiptFingerprint OKP => _okp;
    public SignedPayload PKP => _pkp;
    public IReadOnlyList<ReceiptPayment>? Payments => _payments;
    public ReceiptText? HeaderText => _headerText;
    public ReceiptText? FooterText => _footerText;

    #region Equality

    public override int GetHashCode()
    {
      unchecked
      {
        // FNV-style mix: start from the offset basis, then for each part multiply by the prime and
        // XOR its hash, letting int overflow wrap inside unchecked. For each nullable part, a null
        // value makes the lifted XOR null and ?? resets the running hash to 0.
        var result = (int)2166136261;
        result = result * 16777619 ^ Amount.GetHashCode();
        result = result * 16777619 ^ IssueDate.GetHashCode();
        result = result * 16777619 ^ CreateDate.GetHashCode();
        result = result * 16777619 ^ ReceiptNumber.GetHashCode();
        result = (result * 16777619 ^ InvoiceNumber?.GetHashCode()) ?? 0;
        result = (result * 16777619 ^ ParagonNumber?.GetHashCode()) ?? 0;
        result = (result * 16777619 ^ DIC?.GetHashCode()) ?? 0;
        result = (result * 16777619 ^ ICDPH?.GetHashCode()) ?? 0;
        result = (result * 16777619 ^ ICO?.GetHashCode()) ?? 0;
        result = (result * 16777619 ^ CashRegisterCode?.GetHashCode()) ?? 0;
        result = result * 16777619 ^ Paragon.GetHashCode();
        result = (result * 16777619 ^ BasicVatAmount?.GetHashCode()) ?? 0;
        result = (result * 16777619 ^ ReducedVatAmount?.GetHashCode()) ?? 0;
        result = (result * 16777619 ^ SecondReducedVatAmount?.GetHashCode()) ?? 0;
        result = (result * 16777619 ^ TaxFreeAmount?.GetHashCode()) ?? 0;
        result = (result * 16777619 ^ NonTaxableAmount?.GetHashCode()) ?? 0;
        result = result * 16777619 ^ ReceiptType.GetHashCode();
        result = (result * 16777619 ^ TaxBaseBasic?.GetHashCode()) ?? 0;
        result = (result * 16777619 ^ TaxBaseReduced?.GetHashCode()) ?? 0;
        result = (result * 16777619 ^ TaxBaseSecondReduced?.GetHashCode()) ?? 0;
        // The item list contributes its own GetHashCode, not a hash built from its elements.
        result = (result * 16777619 ^ Items?.GetHashCode()) ?? 0;
        result = result * 16777619 ^ OKP.GetHashCode();
        result = result * 16777619 ^ PKP.GetHashCode();
        result = (result * 16777619 ^ Payments?.GetHashCode()) ?? 0;
        result = (result * 16777619 ^ HeaderText?.GetHashCode()) ?? 0;
        result = (result * 16777619 ^ FooterText?.GetHashCode()) ?? 0;
        return result;
      }
    }

    /// <summary>
    /// An object of another type becomes null through as and so compares unequal.
    /// </summary>
    public override bool Equals(object? obj)
    {
      return Equals(obj as ReceiptRegistrationRequestReceipt);
    }

    public bool Equals(ReceiptRegistrationRequestReceipt? other)
    {
      return Equals(this, other);
    }

    public static bool Equals(ReceiptRegistrationRequestReceipt? x, ReceiptRegistrationRequestReceipt? y)
    {
      // ReferenceEquals covers the same instance and both null; plain == would call the operator
      // below, which calls this method again and recurses without end.
      if (ReferenceEquals(x, y)) return true;
      if (x is null || y is null) return false;

      // The fingerprint and signed payload are checked first, so receipts that differ there stop
      // early; identifiers, the cash register code and texts go through their types' static
      // Equals, and the item and payment lists are compared element by element through helper
      // classes rather than by reference.
      return x.OKP == y.OKP
        && x.PKP == y.PKP
        && x.Amount == y.Amount
        && x.IssueDate == y.IssueDate
        && x.CreateDate == y.CreateDate
        && x.ReceiptNumber == y.ReceiptNumber
        && x.InvoiceNumber == y.InvoiceNumber
        && x.ParagonNumber == y.ParagonNumber
        && DistinguishedNameParts.Equals(x.DIC, y.DIC)
        && ICDPH.Equals(x.ICDPH, y.ICDPH)
        && ICO.Equals(x.ICO, y.ICO)
        && ORPCode.Equals(x.CashRegisterCode, y.CashRegisterCode)
        && x.Paragon == y.Paragon
        && x.BasicVatAmount == y.BasicVatAmount
        && x.ReducedVatAmount == y.ReducedVatAmount
        && x.SecondReducedVatAmount == y.SecondReducedVatAmount
        && x.TaxFreeAmount == y.TaxFreeAmount
        && x.NonTaxableAmount == y.NonTaxableAmount
        && x.ReceiptType == y.ReceiptType
        && x.TaxBaseBasic == y.TaxBaseBasic
        && x.TaxBaseReduced == y.TaxBaseReduced
        && x.TaxBaseSecondReduced == y.TaxBaseSecondReduced
        && ReceiptItems.SequenceEqual(x.Items, y.Items)
        && ReceiptPayments.SequenceEqual(x.Payments, y.Payments)
        && ReceiptText.Equals(x.HeaderText, y.HeaderText)
        && ReceiptText.Equals(x.FooterText, y.FooterText);
    }

    /// <summary>
    /// Both operators route to the static Equals, so two null receipts are equal and null against a
    /// receipt is not.
    /// </summary>
    public static bool operator ==(ReceiptRegistrationRequestReceipt? x, ReceiptRegistrationRequestReceipt? y)
    {
      return Equals(x, y);
    }

    public static bool operator !=(ReceiptRegistrationRequestReceipt? x, ReceiptRegistrationRequestReceipt? y)
    {
      return !Equals(x, y);
    }

    #endregion Equality
  }
}
