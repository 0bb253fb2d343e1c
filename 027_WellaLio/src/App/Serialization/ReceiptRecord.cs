/*
 * Holds one receipt's fields as nullable, init-only properties and carries them between a print
 * request, a string dictionary and a ReceiptId. A record is built by FromRegistration from a
 * PrintDocument or by Create from stored key/value pairs, and is not changed after that.
 * PopulateDictionary and ToDictionary turn the record back into pairs under the key constants, and
 * TryGetReceiptId derives an identifier when enough fields are present. Reading stored pairs back
 * works only while each key constant stays tied to the same property in Create and
 * PopulateDictionary.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using WellaLio;
using VatRates;
using WellaLio.Core.Data;

namespace App.Serialization;

internal sealed partial record ReceiptRecord
{
    #region Constants

    /// <summary>
    /// These string values are the keys written into stored dictionaries, so changing one means
    /// pairs saved earlier under the old key are no longer found by Create.
    /// </summary>
    private const string AmountKey = "Amount";
    private const string CreateDateKey = "CreateDate";
    private const string ReceiptNumberKey = "ReceiptNumber";

    /// <summary>
    /// IID, EID and UID hold Id, ExternalId and GarleLiaReceiptId, in that order. Create and
    /// PopulateDictionary must keep this same pairing, or stored values load into the wrong
    /// property.
    /// </summary>
    private const string IIdKey = "IID";
    private const string EIdKey = "EID";
    private const string UIdKey = "UID";
    private const string InvoiceNumberKey = "InvoiceNumber";

    private const string CashRegisterCodeKey = "CashRegisterCode";
    private const string DICKey = "DIC";
    private const string ICDPHKey = "ICDPH";
    private const string ICOKey = "ICO";

    private const string BasicVatAmountKey = "BasicVatAmount";
    private const string ReducedVatAmountKey = "ReducedVatAmount";
    private const string TaxFreeAmountKey = "TaxFreeAmount";

    #endregion

    /// <summary>
    /// Every property of this shared instance is null, and no code outside an object initializer
    /// can set them afterwards.
    /// </summary>
    public static readonly ReceiptRecord Empty = new();

    #region Constructor

    /// <summary>
    /// Internal, so code outside the assembly gets records only through the factories or Empty.
    /// </summary>
    internal ReceiptRecord()
    {
    }

    /// <summary>
    /// Throws on a null request; otherwise copies values that are already typed instead of parsing
    /// text as Create does.
    /// </summary>
    public static ReceiptRecord FromRegistration(PrintDocument request)
    {
        if (request == null)
            throw new ArgumentNullException(nameof(request));

        // Id and ExternalId come from the request itself, while the receipt fields come from its
        // Data.
        var data = request.Request;
        var receipt = data.Data;
        // GarleLiaReceiptId stays null when the request has no Result yet.
        return new ReceiptRecord
        {
            Amount = receipt.Amount,
            CreateDate = receipt.CreateDate,
            ReceiptNumber = receipt.ReceiptNumber,
            CashRegisterCode = receipt.CashRegisterCode,
            Id = data.Id,
            ExternalId = data.ExternalId,
            GarleLiaReceiptId = request.Result?.ReceiptData.Id,
            InvoiceNumber = receipt.InvoiceNumber,
            DIC = receipt.DIC,
            ICDPH = receipt.ICDPH,
            ICO = receipt.ICO,
            BasicVatAmount = receipt.BasicVatAmount,
            ReducedVatAmount = receipt.ReducedVatAmount,
            TaxFreeAmount = receipt.TaxFreeAmount
        };
    }

    /// <summary>
    /// Throws on a null dictionary; each property is read through a typed getter under its own key
    /// constant, and CreateDate is parsed with Format.DateTime, the same format PopulateDictionary
    /// writes it in.
    /// </summary>
    public static ReceiptRecord Create(IReadOnlyDictionary<string, string?> data)
    {
        if (data == null)
            throw new ArgumentNullException(nameof(data));

        return new ReceiptRecord
        {
            Amount = data.GetAmount(AmountKey),
            CreateDate = data.GetDateTime(CreateDateKey, Format.DateTime),
            ReceiptNumber = data.GetReceiptNumber(ReceiptNumberKey),
            Id = data.GetGuid(IIdKey),
            ExternalId = data.GetId(EIdKey),
            GarleLiaReceiptId = data.GetGarleLiaReceiptId(UIdKey),
            InvoiceNumber = data.GetInvoiceNumber(InvoiceNumberKey),
            CashRegisterCode = data.GetOrpCode(CashRegisterCodeKey),
            DIC = data.GetDic(DICKey),
            ICDPH = data.GetIcDph(ICDPHKey),
            ICO = data.GetIco(ICOKey),
            BasicVatAmount = data.GetAmount(BasicVatAmountKey),
            ReducedVatAmount = data.GetAmount(ReducedVatAmountKey),
            TaxFreeAmount = data.GetAmount(TaxFreeAmountKey)
        };
    }

    #endregion

    #region Properties

    public Amount? Amount { get; internal init; }

    public DateTimeOffset? CreateDate { get; internal init; }

    public ReceiptNumber? ReceiptNumber { get; internal init; }

    public ORPCode? CashRegisterCode { get; internal init; }

    public GarleLiaReceiptId? GarleLiaReceiptId { get; internal init; }

    public Guid? Id { get; internal init; }

    public Identifier? ExternalId { get; internal init; }

    public InvoiceNumber? InvoiceNumber { get; internal init; }

    public DistinguishedNameParts? DIC { get; internal init; }

    public ICDPH? ICDPH { get; internal init; }

    public ICO? ICO { get; internal init; }

    public Amount? BasicVatAmount { get; internal init; }

    public Amount? ReducedVatAmount { get; internal init; }

    public Amount? TaxFreeAmount { get; internal init; }

    #endregion

    #region Methods

    /// <summary>
    /// Returns true only when CashRegisterCode is set and TryGetReceiptNumberId succeeds, and then
    /// builds the ReceiptId from both. If CashRegisterCode is null, the &amp;&amp; stops early,
    /// TryGetReceiptNumberId is never called, receiptId is null and the result is false.
    /// </summary>
    public bool TryGetReceiptId([NotNullWhen(true)] out ReceiptId? receiptId) =>
        !((receiptId = CashRegisterCode != null && TryGetReceiptNumberId(out var number) ? new ReceiptId(CashRegisterCode, number.Value) : null) is null);

    public IReadOnlyDictionary<string, string?> ToDictionary()
    {
        var dictionary = new Dictionary<string, string?>();
        PopulateDictionary(dictionary);
        // The ! only silences a nullable warning; the dictionary built two lines above is never
        // null.
        return dictionary!;
    }

    /// <summary>
    /// Writes the same keys Create reads, so the pairs can be passed back to Create to rebuild the
    /// record. Null properties hand Set a null value, which adds nothing.
    /// </summary>
    public void PopulateDictionary(IDictionary<string, string?> dictionary)
    {
        if (dictionary == null)
            throw new ArgumentNullException(nameof(dictionary));

        dictionary.Set(AmountKey, Amount?.ToString(CultureInfo.InvariantCulture));
        // Uses Format.DateTime so that Create can parse the value with the same format.
        dictionary.Set(CreateDateKey, CreateDate?.ToInvariantString(Format.DateTime));
        dictionary.Set(ReceiptNumberKey, ReceiptNumber?.ToString());

        dictionary.Set(CashRegisterCodeKey, CashRegisterCode?.ToString());
        // Id, ExternalId and GarleLiaReceiptId go under IID, EID and UID, the pairing that Create
        // reads back.
        dictionary.Set(IIdKey, Id?.ToString());
        dictionary.Set(EIdKey, ExternalId?.ToString());
        dictionary.Set(UIdKey, GarleLiaReceiptId?.ToString());
        dictionary.Set(InvoiceNumberKey, InvoiceNumber?.ToString());
        dictionary.Set(DICKey, DIC?.ToString());
        dictionary.Set(ICDPHKey, ICDPH?.ToString());
        dictionary.Set(ICOKey, ICO?.ToString());
        // The three VAT amounts use the parameterless ToString, unlike Amount above, which is
        // given CultureInfo.InvariantCulture.
        dictionary.Set(BasicVatAmountKey, BasicVatAmount?.ToString());
        dictionary.Set(ReducedVatAmountKey, ReducedVatAmount?.ToString());
        dictionary.Set(TaxFreeAmountKey, TaxFreeAmount?.ToString());
    }

    #endregion
}
