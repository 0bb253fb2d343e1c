using System;
using System.Collections.Generic;
using System.Linq;
using App.Text;

namespace WellaLio.Core.Data
{
    /// <summary>
    /// The message to be sent when registering a receipt.
    /// </summary>
    /// <see cref="IRegistrationService{TOutgoingMessage, TIncomingResponseMessage}"/>
    public sealed class ReceiptRegistrationRequest : RegistrationRequest
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="id">The local id of the data request. Must be unique.</param>
        /// <param name="header">Common data for the request.</param>
        /// <param name="receiptData">Data for the the receipt to be registered.</param>
        public ReceiptRegistrationRequest(Guid id,
            ReceiptRegistrationRequestHeader header,
            ReceiptRegistrationRequestReceipt receiptData)
            :this(id, null, header, receiptData)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="id">The local id of the data request. Must be unique.</param>
        /// <param name="externalId">Can be whatever you like or null.</param>
        /// <param name="header">Common data for the request.</param>
        /// <param name="receiptData">Data for the the receipt to be registered.</param>
        public ReceiptRegistrationRequest(Guid id, ID externalId,
            ReceiptRegistrationRequestHeader header,
            ReceiptRegistrationRequestReceipt receiptData)
            : base(id, externalId, header, receiptData)
        {
        }

        /// <summary>
        /// The header for the request.
        /// </summary>
        public new ReceiptRegistrationRequestHeader Header => (ReceiptRegistrationRequestHeader)base.Header;

        /// <summary>
        /// Receipt specific details
        /// </summary>
        public new ReceiptRegistrationRequestReceipt Data => (ReceiptRegistrationRequestReceipt)base.Data;

        /// <summary>
        /// Retry an existing registration request. Requires a new UUID.
        /// </summary>
        public ReceiptRegistrationRequest CreateRetryRequest(SWID swId, DateTimeOffset now, Guid uuid)
        {
            // A retry must name the sender again, so a null SWID is rejected before anything is
            // built.
            if (swId == null) throw new ArgumentNullException(StringTable.GetString040());
            // The origin UUID is carried over unchanged, so every retry still points back to the
            // first sending, whose header had the origin UUID equal to its own UUID.
            var originUuid = Header.OriginUUID;
            // Each retry counts one more sending than the request it was made from. A first
            // request built with the short header constructor has a count of 1, so its first retry
            // has 2 and the next has 3.
            var sendingCount = Header.SendingCount+1;
            // Only the request date, sending count, SWID and UUID change on a retry. The Exception
            // flag is copied so a receipt left out of daily amounts stays left out on every retry.
            var header = new ReceiptRegistrationRequestHeader(now, sendingCount, swId, originUuid, uuid , Header.Exception);
            // The same local Id, external id and receipt data are reused, so a retry differs from
            // its source only in the header. Because equality compares the header, a retry is
            // never equal to the request it came from.
            var retryRequest = new ReceiptRegistrationRequest(Id, ExternalId, header, Data);
            return retryRequest;
        }

        /// <summary>
        /// Overridden
        /// </summary>
        public override int GetHashCode()
        {
            // Unchecked lets the multiplications wrap around on overflow instead of throwing.
            unchecked
            {
                // FNV-style combining: start from the 32-bit offset basis, then multiply by the
                // prime and xor in each field in turn.
                int hash = (int)2166136261;
                hash = (hash * 16777619) ^ Id.GetHashCode();
                hash = (hash * 16777619) ^ ExternalId?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ Header?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ Data?.GetHashCode() ?? 0;
                return hash;
            }
        }

        /// <summary>
        /// Overridden
        /// </summary>
        public override bool Equals(object obj)
        {
            // A non-request object, or null, becomes null here and compares as unequal.
            return Equals(obj as ReceiptRegistrationRequest);
        }

        /// <summary>
        /// Overridden
        /// </summary>
        public bool Equals(ReceiptRegistrationRequest other)
        {
            return Equals(this, other);
        }

        /// <summary>
        /// Are the two requests equal?
        /// </summary>
        public static bool Equals(ReceiptRegistrationRequest x, ReceiptRegistrationRequest y)
        {
            // The same reference, or both null, counts as equal. Exactly one null counts as
            // unequal.
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null) return false;
            // Two requests are equal only when the ids, external id, header and receipt data all
            // match. A retry has a different header, so it is not equal to its source.
            return x.Id == y.Id &&
                x.ExternalId == y.ExternalId &&
                ReceiptRegistrationRequestHeader.Equals(x.Header, y.Header) &&
                ReceiptRegistrationRequestReceipt.Equals(x.Data, y.Data);
        }
    }

    /// <summary>
    /// The header part of a <see cref="ReceiptRegistrationRequest"/>
    /// </summary>
    /// <see cref="ReceiptRegistrationRequest"/>
    /// <see cref="ReceiptRegistrationRequestReceipt"/>
    public sealed class ReceiptRegistrationRequestHeader : RegistrationRequestHeader
    {
        /// <summary>
        /// Stored in the header rather than in the receipt data, so a retry built from the header
        /// keeps it.
        /// </summary>
        private readonly bool _exception;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="requestDate">The time when the request of registration was created.</param>
        /// <param name="swId">Identification of the computer that sends the message.</param>
        /// <param name="uuid">Unique identification of this message. Must also be unique for all retries to registration.</param>
        /// <param name="exception">When true, then this receipt is not supposed to be included in calculations of daily amounts.</param>
        public ReceiptRegistrationRequestHeader(DateTimeOffset requestDate, SWID swId,
            Guid uuid, bool exception)
            : this(requestDate, 1, swId, uuid, uuid, exception)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="requestDate">The time when the request of registration was created.</param>
        /// <param name="sendingCount">The number of times this message has been sent. Used for registration retries.</param>
        /// <param name="swId">Identification of the computer that sends the message.</param>
        /// <param name="originUuid">The <see cref="Uuid"/> connected to <see cref="RegistrationRequestHeader.SendingCount"/> = 1.</param>
        /// <param name="uuid">Unique identification of this message. Must also be unique for all retries to registration.</param>
        /// <param name="exception">When true, then this receipt is not supposed to be included in calculations of daily amounts.</param>
        public ReceiptRegistrationRequestHeader(DateTimeOffset requestDate, uint sendingCount, SWID swId,
            Guid originUuid, Guid uuid, bool exception)
            : base(requestDate, sendingCount, swId, originUuid, uuid)
        {
            _exception = exception;
        }

        /// <summary>
        /// When true, then this receipt is not supposed to be included in calculations of daily amounts.
        /// </summary>
        public bool Exception => _exception;

        /// <summary>
        /// Overridden
        /// </summary>
        public override int GetHashCode()
        {
            // Unchecked lets the multiplications wrap around on overflow instead of throwing.
            unchecked
            {
                // Same combining scheme as the request hash, over every header field, including
                // the Exception flag.
                int hash = (int)2166136261;
                hash = (hash * 16777619) ^ RequestDate.GetHashCode();
                hash = (hash * 16777619) ^ SendingCount.GetHashCode();
                hash = (hash * 16777619) ^ SWID?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ OriginUUID.GetHashCode();
                hash = (hash * 16777619) ^ UUID.GetHashCode();
                hash = (hash * 16777619) ^ Exception.GetHashCode();
                return hash;
            }
        }

        /// <summary>
        /// Overridden
        /// </summary>
        public override bool Equals(object obj)
        {
            // A non-header object, or null, becomes null here and compares as unequal.
            return Equals(obj as ReceiptRegistrationRequestHeader);
        }

        /// <summary>
        /// Overridden
        /// </summary>
        public bool Equals(ReceiptRegistrationRequestHeader other)
        {
            return Equals(this, other);
        }

        /// <summary>
        /// Are the two requests equal?
        /// </summary>
        public static bool Equals(ReceiptRegistrationRequestHeader x, ReceiptRegistrationRequestHeader y)
        {
            // The same reference, or both null, counts as equal. Exactly one null counts as
            // unequal.
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null) return false;
            // All header fields must match, including the sending count and the UUID, so two
            // sendings of the same receipt are different headers.
            return x.RequestDate == y.RequestDate &&
                x.SendingCount == y.SendingCount &&
                SWID.Equals(x.SWID, y.SWID) &&
                x.OriginUUID.Equals(y.OriginUUID) &&
                x.UUID.Equals(y.UUID) &&
                x.Exception.Equals(y.Exception);
        }
    }

    /// <summary>
    /// Receipt related data to be sent when registering receipts.
    /// </summary>
    /// <see cref="ReceiptRegistrationRequest"/>
    public sealed class ReceiptRegistrationRequestReceipt : RegistrationRequestData, IEquatable<ReceiptRegistrationRequestReceipt>
    {
        private readonly ReceiptType _receiptType;
        private readonly Amount _amount;
        private readonly RoundingAmount _roundingAmount;
        private readonly DateTimeOffset _issueDate;
        private readonly DateTimeOffset _createDate;
        private readonly ReceiptNumber _receiptNumber;
        private readonly InvoiceNumber _invoiceNumber;
        private readonly ParagonNumber? _paragonNumber;
        private readonly TaxNumber _dic;
        private readonly VatNumber _icdph;
        private readonly ICO _ico;
        private readonly Customer _customer;
        private readonly ORPCode _cashRegisterCode;
        private readonly bool _paragon;
        private readonly Amount? _basicVatAmount;
        private readonly Amount? _reducedVatAmount;
        private readonly Amount? _taxFreeAmount;
        private readonly Amount? _taxBaseBasic;
        private readonly Amount? _taxBaseReduced;
        private readonly Amount? _secondReducedVatAmount;
        private readonly Amount? _nonTaxableAmount;
        private readonly Amount? _taxBaseSecondReduced;
        private readonly IReadOnlyList<ReceiptItem> _items;
        private readonly CashRegisterDesignation _okp;
        private readonly TaxpayerSignatureCode _pkp;
        private readonly IReadOnlyList<ReceiptPayment> _payments;
        private readonly ReceiptText _headerText;
        private readonly ReceiptText _footerText;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ReceiptRegistrationRequestReceipt(ReceiptRegistrationRequestReceiptData data)
        {
            if (data == null) throw new ArgumentNullException(StringTable.GetString153());
            // Validation runs on the mutable input before anything is copied, so an instance of
            // this class only ever holds data that passed Validate.
            var validationResult = data.Validate();
            if (validationResult.HasErrors)
            {
                // Only the first error is reported, even when validation finds several.
                var failure = validationResult.Errors.First();
                // The exception names the data parameter, and its message wraps the first
                // validation error's message between two fixed pieces of text.
                throw new ArgumentException(StringTable.GetString316() + failure.Message + StringTable.GetString155(), StringTable.GetString153());
            }

            _amount = data.Amount;
            _roundingAmount = data.RoundingAmount;
            _issueDate = data.IssueDate;
            _createDate = data.CreateDate;
            _receiptNumber = data.ReceiptNumber;
            // Reference-type parts are deep cloned or copied so that later changes to the input
            // data object cannot change this receipt.
            _invoiceNumber = data.InvoiceNumber?.DeepClone();
            _paragonNumber = data.ParagonNumber;
            _dic = data.DIC?.DeepClone();
            _icdph = data.ICDPH?.DeepClone();
            _ico = data.ICO?.DeepClone();
            // The customer is copied with Clone rather than DeepClone.
            _customer = data.Customer?.Clone();
            _cashRegisterCode = data.CashRegisterCode?.DeepClone();
            _paragon = data.Paragon;
            _basicVatAmount = data.BasicVatAmount;
            _reducedVatAmount = data.ReducedVatAmount;
            _taxFreeAmount = data.TaxFreeAmount;
            _receiptType = data.ReceiptType;
            _taxBaseBasic = data.TaxBaseBasic;
            _taxBaseReduced = data.TaxBaseReduced;
            _secondReducedVatAmount = data.SecondReducedVatAmount;
            _nonTaxableAmount = data.NonTaxableAmount;
            _taxBaseSecondReduced = data.TaxBaseSecondReduced;
            // The item and payment lists are copied for the same reason. A null list in the input
            // stays null here.
            _items = data.Items?.Clone();
            // OKP, PKP, the texts and the value-typed amounts and dates are assigned without
            // cloning.
            _okp = data.OKP;
            _pkp = data.PKP;
            _payments = data.Payments?.Clone();
            _headerText = data.HeaderText;
            _footerText = data.FooterText;
        }

        /// <summary>
        /// Information about the structure the receipt to be registered.
        /// </summary>
        public ReceiptType ReceiptType => _receiptType;

        /// <summary>
        /// The total amount the receipt is for.
        /// </summary>
        public Amount Amount => _amount;

        /// <summary>
        /// Rounding amount of the receipt.
        /// </summary>
        public RoundingAmount RoundingAmount => _roundingAmount;

        /// <summary>
        /// Date of issue of the receipt.
        /// </summary>
        public DateTimeOffset IssueDate => _issueDate;

        /// <summary>
        /// Time when the receipt was created.
        /// </summary>
        public override DateTimeOffset CreateDate => _createDate;

        /// <summary>
        /// Identification of the receipt, same for duplicate receipts.
        /// </summary>
        public ReceiptNumber ReceiptNumber => _receiptNumber;

        /// <summary>
        /// "Faktúra číslo" if there is one. http://www.financnasprava.sk/_img/pfsedit/Dokumenty_PFS/Podnikatelia/Elektronicka_registracia_pokladnic/ZR_EET_-_Datovy_specifikacny_format_v2.3.pdf
        /// </summary>
        public InvoiceNumber InvoiceNumber => _invoiceNumber;

        /// <summary>
        /// Identifies a receipt which is a duplicate of an already issued receipt.
        /// </summary>
        public ParagonNumber? ParagonNumber => _paragonNumber;

        /// <summary>
        /// Tax identification number of the supplier. Mandatory for sole proprietors and legal entities.
        /// </summary>
        public override TaxNumber DIC => _dic;

        /// <summary>
        /// VAT identification number of the supplier.
        /// </summary>
        public VatNumber ICDPH => _icdph;

        /// <summary>
        /// Company identification number of the supplier.
        /// </summary>
        public ICO ICO => _ico;

        /// <summary>
        /// The customer of the receipt.
        /// </summary>
        public Customer Customer => _customer;

        /// <summary>
        /// Code of cash register.
        /// </summary>
        public override ORPCode CashRegisterCode => _cashRegisterCode;

        /// <summary>
        /// When true then the <see cref="ReceiptNumber"/> was seized from a paper receipt.
        /// </summary>
        public bool Paragon => _paragon;

        /// <summary>
        /// Amount to which basic VAT is applied.
        /// </summary>
        public Amount? BasicVatAmount => _basicVatAmount;

        /// <summary>
        /// Amount to which reduced VAT is applied.
        /// </summary>
        public Amount? ReducedVatAmount => _reducedVatAmount;

        /// <summary>
        /// Amount of invoice items without the VAT.
        /// </summary>
        public Amount? TaxFreeAmount => _taxFreeAmount;

        /// <summary>
        /// Tax base from <see cref="BasicVatAmount"/> (the tax is included).
        /// </summary>
        public Amount? TaxBaseBasic => _taxBaseBasic;

        /// <summary>
        /// Tax base from <see cref="ReducedVatAmount"/> (the tax is included).
        /// </summary>
        public Amount? TaxBaseReduced => _taxBaseReduced;

        /// <summary>
        /// Amount to which the second reduced VAT is applied.
        /// </summary>
        public Amount? SecondReducedVatAmount => _secondReducedVatAmount;

        /// <summary>
        /// Amount of the items without a VAT rate (non-taxable).
        /// </summary>
        public Amount? NonTaxableAmount => _nonTaxableAmount;

        /// <summary>
        /// Tax base from <see cref="SecondReducedVatAmount"/>.
        /// </summary>
        public Amount? TaxBaseSecondReduced => _taxBaseSecondReduced;

        /// <summary>
        /// Items of the receipt.
        /// </summary>
        public IReadOnlyList<ReceiptItem> Items => _items;

        /// <summary>
        /// Local computer id.
        /// </summary>
        public CashRegisterDesignation OKP => _okp;

        /// <summary>
        /// Hash of some receipt data.
        /// </summary>
        public TaxpayerSignatureCode PKP => _pkp;

        /// <summary>
        /// Payments of the receipt
        /// </summary>
        public IReadOnlyList<ReceiptPayment> Payments => _payments;

        /// <summary>
        /// Optional extra text for the upper part of the receipt.
        /// </summary>
        public ReceiptText HeaderText => _headerText;

        /// <summary>
        /// Optional extra text for the lower part of the receipt.
        /// </summary>
        public ReceiptText FooterText => _footerText;

        /// <summary>
        /// Overridden
        /// </summary>
        public override int GetHashCode()
        {
            // Unchecked lets the multiplications wrap around on overflow instead of throwing.
            unchecked
            {
                // Every receipt field takes part in the hash, in the same set as the fields
                // compared in Equals.
                int hash = (int)2166136261;
                hash = (hash * 16777619) ^ Amount.GetHashCode();
                hash = (hash * 16777619) ^ IssueDate.GetHashCode();
                hash = (hash * 16777619) ^ CreateDate.GetHashCode();
                hash = (hash * 16777619) ^ ReceiptNumber.GetHashCode();
                hash = (hash * 16777619) ^ InvoiceNumber?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ ParagonNumber?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ DIC?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ ICDPH?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ ICO?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ Customer?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ CashRegisterCode?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ Paragon.GetHashCode();
                hash = (hash * 16777619) ^ BasicVatAmount?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ ReducedVatAmount?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ TaxFreeAmount?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ ReceiptType.GetHashCode();
                hash = (hash * 16777619) ^ TaxBaseBasic?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ TaxBaseReduced?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ SecondReducedVatAmount?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ NonTaxableAmount?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ TaxBaseSecondReduced?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ Items?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ OKP.GetHashCode();
                hash = (hash * 16777619) ^ PKP.GetHashCode();
                hash = (hash * 16777619) ^ Payments?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ HeaderText?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ FooterText?.GetHashCode() ?? 0;
                return hash;
            }
        }

        /// <summary>
        /// Overridden
        /// </summary>
        public override bool Equals(object obj)
        {
            // A non-receipt object, or null, becomes null here and compares as unequal.
            return Equals(obj as ReceiptRegistrationRequestReceipt);
        }

        /// <summary>
        /// Overridden
        /// </summary>
        public bool Equals(ReceiptRegistrationRequestReceipt other)
        {
            return Equals(this, other);
        }

        /// <summary>
        /// Are the two requests equal?
        /// </summary>
        public static bool Equals(ReceiptRegistrationRequestReceipt x, ReceiptRegistrationRequestReceipt y)
        {
            // The same reference, or both null, counts as equal.
            if (ReferenceEquals(x, y)) return true;
            // ReferenceEquals is used here instead of == because == on this type calls back into
            // this method and would recurse.
            if (ReferenceEquals(x, null) || ReferenceEquals(y, null)) return false;
            // The items and payments are compared element by element in order, so the same items
            // in a different order make the receipts unequal.
            return x.OKP == y.OKP &&
                   x.PKP == y.PKP &&
                   x.Amount == y.Amount &&
                   x.IssueDate == y.IssueDate &&
                   x.CreateDate == y.CreateDate &&
                   x.ReceiptNumber == y.ReceiptNumber &&
                   x.InvoiceNumber == y.InvoiceNumber &&
                   x.ParagonNumber == y.ParagonNumber &&
                   TaxNumber.Equals(x.DIC, y.DIC) &&
                   VatNumber.Equals(x.ICDPH, y.ICDPH) &&
                   ICO.Equals(x.ICO, y.ICO) &&
                   Customer.Equals(x.Customer, y.Customer) &&
                   ORPCode.Equals(x.CashRegisterCode, y.CashRegisterCode) &&
                   x.Paragon == y.Paragon &&
                   x.BasicVatAmount == y.BasicVatAmount &&
                   x.ReducedVatAmount == y.ReducedVatAmount &&
                   x.TaxFreeAmount == y.TaxFreeAmount &&
                   x.ReceiptType == y.ReceiptType &&
                   x.TaxBaseBasic == y.TaxBaseBasic &&
                   x.TaxBaseReduced == y.TaxBaseReduced &&
                   x.SecondReducedVatAmount == y.SecondReducedVatAmount &&
                   x.NonTaxableAmount == y.NonTaxableAmount &&
                   x.TaxBaseSecondReduced == y.TaxBaseSecondReduced &&
                   ReceiptItems.SequenceEqual(x.Items, y.Items) &&
                   ReceiptPayments.SequenceEqual(x.Payments, y.Payments) &&
                   ReceiptText.Equals(x.HeaderText, y.HeaderText) &&
                   ReceiptText.Equals(x.FooterText, y.FooterText);
        }

        /// <summary>
        /// Test for equality between the two objects.
        /// </summary>
        public static bool operator ==(ReceiptRegistrationRequestReceipt x, ReceiptRegistrationRequestReceipt y)
        {
            // Value equality, so two separately built receipts with the same data are ==.
            return Equals(x, y);
        }

        /// <summary>
        /// Test for in-equality between the two objects.
        /// </summary>
        public static bool operator !=(ReceiptRegistrationRequestReceipt x, ReceiptRegistrationRequestReceipt y)
        {
            // Defined as the exact negation of ==, so the two operators never disagree.
            return !Equals(x, y);
        }
    }
}
