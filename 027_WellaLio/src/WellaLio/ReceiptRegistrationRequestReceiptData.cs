using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using NotNullAttribute = System.Diagnostics.CodeAnalysis.NotNullAttribute;
using WellaLio.Validation;
using WellaLio.Core.Data;

namespace WellaLio;

/// <summary>
/// Represents the receipt data to be sent into the garleLia system.</summary>
/// <remarks>
/// An instance of the <see cref="ReceiptRegistrationRequestReceiptData"/> class sent into the garleLia systems the information about the fiscal receipt.
/// </remarks>
public sealed class ReceiptRegistrationRequestReceiptData : ValidatableObject
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ReceiptRegistrationRequestReceiptData"/> class populated valid defaults.
    /// </summary>
    public ReceiptRegistrationRequestReceiptData()
        : this(App.ValidationRules.AllRuleSetsValidator.Instance)
    {
    }

    /// <summary>
    /// Lets the public constructor and CreateUsingV1Validator choose which validator instance this
    /// object is checked with.
    /// </summary>
    ReceiptRegistrationRequestReceiptData(FluentValidator<ReceiptRegistrationRequestReceiptData> fluentObjectValidator)
        : base(fluentObjectValidator)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ReceiptRegistrationRequestReceiptData"/> class based on a <see cref="ReceiptRegistrationRequestReceipt"/> object.
    /// </summary>
    /// <param name="data">An input <see cref="ReceiptRegistrationRequestReceipt"/> object.</param>
    /// <seealso cref="EmailRegistrationRequestData"/>
    public ReceiptRegistrationRequestReceiptData(ReceiptRegistrationRequestReceipt data)
        : this()
    {
        // The source is required. Every field below is read from it, so a null would fail part way
        // through the copy.
        if (data is null)
            throw new ArgumentNullException(nameof(data));

        // Value fields are assigned directly. OKP and PKP are not taken from data and stay unset
        // until assigned. Paragon is not stored; it is always derived from ReceiptType.
        Amount = data.Amount;
        RoundingAmount = data.RoundingAmount;
        IssueDate = data.IssueDate;
        CreateDate = data.CreateDate;
        ReceiptNumber = data.ReceiptNumber;
        // Optional parts use ?. so a missing value stays null instead of throwing. The result of
        // DeepClone is stored rather than the source instance.
        InvoiceNumber = data.InvoiceNumber?.DeepClone();
        ParagonNumber = data.ParagonNumber;
        // DIC and CashRegisterCode are treated as always present and are cloned without a null
        // check, unlike ICDPH and ICO below.
        DIC = data.DIC.DeepClone();
        ICDPH = data.ICDPH?.DeepClone();
        ICO = data.ICO?.DeepClone();
        Customer = data.Customer?.Clone();
        CashRegisterCode = data.CashRegisterCode.DeepClone();
        BasicVatAmount = data.BasicVatAmount;
        ReducedVatAmount = data.ReducedVatAmount;
        SecondReducedVatAmount = data.SecondReducedVatAmount;
        TaxFreeAmount = data.TaxFreeAmount;
        NonTaxableAmount = data.NonTaxableAmount;
        ReceiptType = data.ReceiptType;
        TaxBaseBasic = data.TaxBaseBasic;
        TaxBaseReduced = data.TaxBaseReduced;
        TaxBaseSecondReduced = data.TaxBaseSecondReduced;
        // A null collection stays null rather than becoming an empty one. A non-null one is
        // wrapped in a new ReceiptItems, so this object never holds the source's Items instance.
        Items = data.Items is null ? default : new ReceiptItems(data.Items);
        // Payments follow the same rule as Items: null stays null, and anything else is wrapped in
        // a new ReceiptPayments.
        Payments = data.Payments is null ? default : new ReceiptPayments(data.Payments);
        // Header and footer texts use Copy rather than DeepClone. Null stays null.
        HeaderText = data.HeaderText?.Duplicate();
        FooterText = data.FooterText?.Duplicate();
    }

    #endregion

    /// <summary>
    /// Create an instance of the <see cref="ReceiptRegistrationRequestReceiptData"/> class with rules from 1st version of the Validation Technical Specification.
    /// </summary>
    /// <returns>Instance of the <see cref="ReceiptRegistrationRequestReceiptData"/> class.</returns>
    /// <remarks>
    /// Only for internal use.
    /// </remarks>
    [Obsolete("Nepoužívať. Určené iba pre interné účely.")]
    public static ReceiptRegistrationRequestReceiptData CreateUsingV1Validator()
    {
        // The only path that uses RulesNotInRuleSetValidator. Every other constructor goes through
        // AllRuleSetsValidator.Instance.
        return new ReceiptRegistrationRequestReceiptData(App.ValidationRules.RulesNotInRuleSetValidator.Instance);
    }

    #region Properties

    /// <summary>
    /// Gets or sets a payment amount in EUR.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="Amount"/> representing a payment amount in EUR.
    /// </value>
    /// <seealso cref="Amount"/>
    public Amount Amount { get; set; }

    /// <summary>
    /// Gets or sets a rounding amount in EUR.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="RoundingAmount"/> representing a rounding amount in EUR.
    /// </value>
    /// <seealso cref="RoundingAmount"/>
    public RoundingAmount RoundingAmount { get; set; }

    /// <summary>
    /// Gets or sets the date when the receipt had been issued.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="DateTimeOffset"/> representing the date and time when the receipt had been issued.
    /// </value>
    /// <seealso cref="DateTimeOffset"/>
    public DateTimeOffset IssueDate { get; set; }

    /// <summary>
    /// Gets or sets the time of create when the item had been created.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="DateTimeOffset"/> representing the time of create when the receipt had been created.
    /// </value>
    /// <seealso cref="DateTimeOffset"/>
    public DateTimeOffset CreateDate { get; set; }

    /// <summary>
    /// Gets or sets a receipt number.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="ReceiptNumber"/> representing a receipt number.
    /// </value>
    /// <seealso cref="ReceiptNumber"/>
    public ReceiptNumber ReceiptNumber { get; set; }

    /// <summary>
    /// Gets or sets an invoice number.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="InvoiceNumber"/> representing an invoice number.
    /// </value>
    /// <seealso cref="InvoiceNumber"/>
    public InvoiceNumber? InvoiceNumber { get; set; }

    /// <summary>
    /// Gets or sets a paragon number.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="ParagonNumber"/> representing a paragon number.
    /// </value>
    /// <seealso cref="ParagonNumber"/>
    public ParagonNumber? ParagonNumber { get; set; }

    /// <summary>
    /// Gets or sets Daňové identifikačné číslo subjektu (DIČ).
    /// </summary>
    /// <value>
    /// An instance of the <see cref="DIC"/> representing DIC.
    /// </value>
    /// <seealso cref="DIC"/>
    public DistinguishedNameParts DIC { get; set; } = null!;

    /// <summary>
    /// Gets or sets Identifikačný kód pre daň z pridanej hodnoty (IČ DPH).
    /// </summary>
    /// <value>
    /// An instance of the <see cref="ICDPH"/> representing identifikačný kód právnickej osoby alebo fyzickej osoby pridelený orgánom verejnej moci pre účely dane z pridanej hodnoty.
    /// </value>
    /// <seealso cref="ICDPH"/>
    public ICDPH? ICDPH { get; set; }

    /// <summary>
    /// Gets or sets Identifikačné číslo organizácie (IČO).
    /// </summary>
    /// <value>
    /// An instance of the <see cref="ICO"/> representing Identifikačné číslo organizácie.
    /// </value>
    /// <seealso cref="ICO"/>
    public ICO? ICO { get; set; }

    public Customer? Customer { get; set; }

    /// <summary>
    /// Gets or sets Obchodné prevádzkové registračné číslo (ORP).
    /// </summary>
    /// <value>
    /// An instance of the <see cref="ORPCode"/> representing Obchodné prevádzkové registračné číslo.
    /// </value>
    /// <seealso cref="ORPCode"/>
    public ORPCode CashRegisterCode { get; set; } = null!;

    /// <summary>
    /// Gets information whether the receipt represents a paragon or not.
    /// </summary>
    /// <value>
    /// Information whether the receipt represents a paragon or not.
    /// </value>
    /// <seealso cref="ReceiptType"/>
    public bool Paragon => ReceiptType is ReceiptType.Paragon or ReceiptType.InvoiceParagon;

    /// <summary>
    /// Gets or sets tax amount in EUR to the basic tax rate.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="Amount"/> representing tax amount in EUR to the basic tax rate.
    /// </value>
    /// <seealso cref="Amount"/>
    public Amount? BasicVatAmount { get; set; }

    /// <summary>
    /// Gets or sets tax amount in EUR to the reduced tax rate.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="Amount"/> representing tax amount in EUR to the reduced tax rate.
    /// </value>
    /// <seealso cref="Amount"/>
    public Amount? ReducedVatAmount { get; set; }

    /// <summary>
    /// Gets or sets tax amount in EUR to the second reduced tax rate.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="Amount"/> representing tax amount in EUR to the second reduced tax rate.
    /// </value>
    /// <seealso cref="Amount"/>
    public Amount? SecondReducedVatAmount { get; set; }

    /// <summary>
    /// Gets or sets a payment amount in EUR where tax rate equals to zero.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="Amount"/> representing a payment amount in EUR where tax rate equals to zero.
    /// </value>
    /// <seealso cref="Amount"/>
    public Amount? TaxFreeAmount { get; set; }

    /// <summary>
    /// Gets or sets a payment amount in EUR where value-added tax is not declared. (<b>Aplikuje sa v prípade DPH v prenesenom daňovom konaní alebo pri režime osobitnej úpravy dane pre cestovné kancelárie.</b>)
    /// </summary>
    /// <value>
    /// An instance of the <see cref="Amount"/> representing a payment amount in EUR where value-added tax is not declared.
    /// </value>
    /// <seealso cref="Amount"/>
    public Amount? NonTaxableAmount { get; set; }

    /// <summary>
    /// Gets or sets the type of the receipt.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="ReceiptType"/> of the receipt.
    /// </value>
    public ReceiptType ReceiptType { get; set; }

    /// <summary>
    /// Gets or sets the tax base to the tax amount to the basic tax rate.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="Amount"/> representing the tax base to the tax amount to the basic tax rate.
    /// </value>
    public Amount? TaxBaseBasic { get; set; }

    /// <summary>
    /// Gets or sets the tax base to the tax amount to the reduced tax rate.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="Amount"/> representing the tax base to the tax amount to the reduced tax rate.
    /// </value>
    public Amount? TaxBaseReduced { get; set; }

    /// <summary>
    /// Gets or sets the tax base to the tax amount to the second reduced tax rate.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="Amount"/> representing the tax base to the tax amount to the second reduced tax rate.
    /// </value>
    public Amount? TaxBaseSecondReduced { get; set; }

    /// <summary>
    /// Gets or sets the receipt's items.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="ReceiptItems"/> representing the receipt's items.
    /// </value>
    /// <seealso cref="ReceiptItem"/>
    public ReceiptItems? Items { get; set; }

    /// <summary>
    /// Gets or sets Originálny registračný kód (OK).
    /// </summary>
    /// <value>
    /// An instance of the <see cref="ReceiptFingerprint"/> representing OK; lack of value represents a potential problem.
    /// </value>
    /// <seealso cref="ReceiptFingerprint"/>
    public ReceiptFingerprint OKP { get; set; } = null!;

    /// <summary>
    /// Gets or sets Podpísaný registračný kód (PK).
    /// </summary>
    /// <value>
    /// An instance of the <see cref="SignedPayload"/> representing PK; lack of value represents a potential problem.
    /// </value>
    /// <seealso cref="SignedPayload"/>
    public SignedPayload PKP { get; set; } = null!;

    /// <summary>
    /// Gets or sets payments.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="ReceiptPayments"/> representing the payments of the receipt.
    /// </value>
    /// <seealso cref="ReceiptPayment"/>
    public ReceiptPayments? Payments { get; set; }

    /// <summary>
    /// Gets or sets the information lines that are the part of a receipt and that arecommon for all the items of a receipt (pre-header).
    /// </summary>
    /// <value>
    /// An instance of the <see cref="ReceiptText"/> representing the information lines that are the part of a receipt and that arecommon for all the items of a receipt (pre-header).
    /// </value>
    public ReceiptText? HeaderText { get; set; }

    /// <summary>
    /// Gets or sets the information lines that are the part of a receipt and that arecommon for all the items of a receipt (post-header).
    /// </summary>
    /// <value>
    /// An instance of the <see cref="ReceiptText"/> representing the information lines that are the part of a receipt and that arecommon for all the items of a receipt (post-header).
    /// </value>
    public ReceiptText? FooterText { get; set; }

    #endregion

    /// <summary>
    /// After a true result, the compiler treats ICDPH as non-null, so callers need no further null
    /// check or suppression.
    /// </summary>
    [MemberNotNullWhen(true, nameof(ICDPH))]
    internal bool HasIcdph()
    {
        // True only when ICDPH is set. The value of ICDPH itself is not examined.
        return ICDPH is not null;
    }
}
