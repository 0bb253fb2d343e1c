namespace WellaLioClient.DTOs
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;
    using App.Faults;

    // The e-Kasa schema types that the client's mappers fill and read, beside the ones in
    // App/Faults/upstream-output.cs (request header, physical address, GPS) and LocationDataCType.
    // Names, attributes and codes follow the public schema; dates travel as text in the form
    // SlovakDateTimeFormatter writes.

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public class ReceiptDataCType
    {
        /// <summary>
        /// The only child element: one Item per entry inside an Items element. All other receipt
        /// data travels as attributes.
        /// </summary>
        [XmlArray(Order = 0)]
        [XmlArrayItem("Item", IsNullable = false)]
        public ItemCType[] Items { get; set; }

        [XmlAttribute]
        public string Dic { get; set; }

        [XmlAttribute]
        public string IcDph { get; set; }

        [XmlAttribute]
        public string Ico { get; set; }

        [XmlAttribute]
        public string CustomerId { get; set; }

        [XmlAttribute]
        public CustomerIdTypeType CustomerIdType { get; set; }

        /// <summary>
        /// XmlSerializer writes CustomerIdType only while this is true and sets it when reading
        /// finds the attribute; every Specified flag below works the same way.
        /// </summary>
        [XmlIgnore]
        public bool CustomerIdTypeSpecified { get; set; }

        [XmlAttribute]
        public string CashRegisterCode { get; set; }

        /// <summary>
        /// Only this string is serialized; IssueDate converts through SlovakDateTimeFormatter on
        /// every get and set, so the two cannot drift apart.
        /// </summary>
        [XmlAttribute("IssueDate")]
        public string IssueDateString { get; set; }

        [XmlIgnore]
        public DateTimeOffset IssueDate
        {
            get => SlovakDateTimeFormatter.ParseDate(IssueDateString);
            set => IssueDateString = SlovakDateTimeFormatter.FormatDate(value);
        }

        [XmlAttribute("CreateDate")]
        public string CreateDateString { get; set; }

        [XmlIgnore]
        public DateTimeOffset CreateDate
        {
            get => SlovakDateTimeFormatter.ParseDate(CreateDateString);
            set => CreateDateString = SlovakDateTimeFormatter.FormatDate(value);
        }

        /// <summary>
        /// Value-type attributes without a Specified flag, such as ReceiptNumber, Paragon,
        /// ReceiptType and Amount, are always written, even as 0, false or the first enum member.
        /// </summary>
        [XmlAttribute]
        public uint ReceiptNumber { get; set; }

        [XmlAttribute]
        public string InvoiceNumber { get; set; }

        /// <summary>
        /// Left out of the XML unless ParagonNumberSpecified is set.
        /// </summary>
        [XmlAttribute]
        public uint ParagonNumber { get; set; }

        [XmlIgnore]
        public bool ParagonNumberSpecified { get; set; }

        [XmlAttribute]
        public bool Paragon { get; set; }

        [XmlAttribute]
        public ReceiptTypeType ReceiptType { get; set; }

        [XmlAttribute]
        public decimal Amount { get; set; }

        /// <summary>
        /// TaxBaseBasic through TaxFreeAmount are written only while their flag is set, so a real 0
        /// also needs its flag.
        /// </summary>
        [XmlAttribute]
        public decimal TaxBaseBasic { get; set; }

        [XmlIgnore]
        public bool TaxBaseBasicSpecified { get; set; }

        [XmlAttribute]
        public decimal TaxBaseReduced { get; set; }

        [XmlIgnore]
        public bool TaxBaseReducedSpecified { get; set; }

        [XmlAttribute]
        public decimal BasicVatAmount { get; set; }

        [XmlIgnore]
        public bool BasicVatAmountSpecified { get; set; }

        [XmlAttribute]
        public decimal ReducedVatAmount { get; set; }

        [XmlIgnore]
        public bool ReducedVatAmountSpecified { get; set; }

        [XmlAttribute]
        public decimal TaxFreeAmount { get; set; }

        [XmlIgnore]
        public bool TaxFreeAmountSpecified { get; set; }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public class ItemCType
    {
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// ItemType, Quantity, VatRate and Price have no Specified flag and are always written.
        /// </summary>
        [XmlAttribute]
        public ItemTypeType ItemType { get; set; }

        [XmlAttribute]
        public decimal Quantity { get; set; }

        [XmlAttribute]
        public decimal VatRate { get; set; }

        [XmlAttribute]
        public SpecialRegulationType SpecialRegulation { get; set; }

        [XmlIgnore]
        public bool SpecialRegulationSpecified { get; set; }

        [XmlAttribute]
        public string VoucherNumber { get; set; }

        [XmlAttribute]
        public string ReferenceReceiptId { get; set; }

        [XmlAttribute]
        public string SellerId { get; set; }

        [XmlAttribute]
        public SellerIdTypeType SellerIdType { get; set; }

        [XmlIgnore]
        public bool SellerIdTypeSpecified { get; set; }

        [XmlAttribute]
        public decimal Price { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public enum ReceiptTypeType
    {
        /// <summary>
        /// Each member name is the exact attribute text, so renaming one changes what is sent and
        /// what can be read back.
        /// </summary>
        PD,
        UF,
        ND,
        VK,
        VY,
    }

    [Serializable]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public enum ItemTypeType
    {
        K,
        V,
        Z,
        O,
        VO,
        VP,
        OZ,
    }

    [Serializable]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public enum CustomerIdTypeType
    {
        ICO,
        DIC,
        IC_DPH,
        INE,
    }

    [Serializable]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public enum SellerIdTypeType
    {
        DIC,
        IC_DPH,
    }

    [Serializable]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public enum SpecialRegulationType
    {
        UD,
        PT,
        CK,
        ZPS,
        PDP,
        OOD,
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public class ValidationCodeCType
    {
        /// <summary>
        /// Order fixes the element order: PKP is written before OKP.
        /// </summary>
        [XmlElement(Order = 0)]
        public PKPCType PKP { get; set; }

        [XmlElement(Order = 1)]
        public OKPCType OKP { get; set; }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public class OKPCType
    {
        /// <summary>
        /// The lower-case property names are the attribute names.
        /// </summary>
        [XmlAttribute]
        public OKPDigestType digest { get; set; }

        [XmlAttribute]
        public OKPEncodingType encoding { get; set; }

        /// <summary>
        /// The code is the element's text content, beside the attributes.
        /// </summary>
        [XmlText]
        public string[] Text { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public enum OKPDigestType
    {
        /// <summary>
        /// The only member, so an unset digest is still written as SHA1.
        /// </summary>
        SHA1,
    }

    [Serializable]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public enum OKPEncodingType
    {
        base16,
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public class PKPCType
    {
        [XmlAttribute]
        public PKPDigestType digest { get; set; }

        [XmlAttribute]
        public PKPCipherType cipher { get; set; }

        [XmlAttribute]
        public PKPEncodingType encoding { get; set; }

        [XmlText]
        public string[] Text { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public enum PKPDigestType
    {
        /// <summary>
        /// The only member, so an unset digest is still written as SHA256.
        /// </summary>
        SHA256,
    }

    [Serializable]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public enum PKPCipherType
    {
        RSA2048,
    }

    [Serializable]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public enum PKPEncodingType
    {
        base64,
    }

    /// <summary>
    /// AnonymousType: no named schema type of its own. It adds no members to
    /// RegisterLocationRequestCType.
    /// </summary>
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public class RegisterLocationRequest : RegisterLocationRequestCType
    {
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public class RegisterLocationRequestCType
    {
        /// <summary>
        /// Header is written before LocationData.
        /// </summary>
        [XmlElement(Order = 0)]
        public RegisterLocationRequestHeaderCType Header { get; set; }

        [XmlElement(Order = 1)]
        public CashRegisterLocationDataCType LocationData { get; set; }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public class RegisterLocationRequestHeaderCType : HeaderRequestCType
    {
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public class CashRegisterLocationDataCType
    {
        [XmlElement(Order = 0)]
        public LocationDataCType Location { get; set; }

        [XmlAttribute]
        public string Dic { get; set; }

        [XmlAttribute]
        public string CashRegisterCode { get; set; }

        /// <summary>
        /// Only this string is serialized; CreateDate converts through SlovakDateTimeFormatter on
        /// each access.
        /// </summary>
        [XmlAttribute("CreateDate")]
        public string CreateDateString { get; set; }

        [XmlIgnore]
        public DateTimeOffset CreateDate
        {
            get => SlovakDateTimeFormatter.ParseDate(CreateDateString);
            set => CreateDateString = SlovakDateTimeFormatter.FormatDate(value);
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public class HeaderResponseCType
    {
        [XmlAttribute]
        public string Uuid { get; set; }

        [XmlAttribute]
        public string RequestUuid { get; set; }

        /// <summary>
        /// Only this string is serialized; ProcessDate parses it on every read.
        /// </summary>
        [XmlAttribute("ProcessDate")]
        public string ProcessDateString { get; set; }

        [XmlIgnore]
        public DateTimeOffset ProcessDate
        {
            get => SlovakDateTimeFormatter.ParseDate(ProcessDateString);
            set => ProcessDateString = SlovakDateTimeFormatter.FormatDate(value);
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public class ResponseReceiptDataCType
    {
        [XmlAttribute]
        public string Id { get; set; }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public class WarningCType
    {
        /// <summary>
        /// Always written, 0 when unset; the warning text is element content.
        /// </summary>
        [XmlAttribute]
        public int Code { get; set; }

        [XmlText]
        public string[] Text { get; set; }
    }

    /// <summary>
    /// IsNullable = false: a null root is never written as an xsi:nil element.
    /// </summary>
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    [XmlRoot(Namespace = "http://financnasprava.sk/garlelia/schema/v2", IsNullable = false)]
    public class RegisterReceiptResponse
    {
        [XmlElement(Order = 0)]
        public HeaderResponseCType Header { get; set; }

        /// <summary>
        /// The XML element is named Receipt, not ReceiptData.
        /// </summary>
        [XmlElement("Receipt", Order = 1)]
        public ResponseReceiptDataCType ReceiptData { get; set; }

        /// <summary>
        /// Last child, after Header and Receipt.
        /// </summary>
        [XmlElement(Order = 2)]
        public WarningCType Warning { get; set; }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    [XmlRoot(Namespace = "http://financnasprava.sk/garlelia/schema/v2", IsNullable = false)]
    public class RegisterLocationResponse
    {
        [XmlElement(Order = 0)]
        public HeaderResponseCType Header { get; set; }

        [XmlElement(Order = 1)]
        public WarningCType Warning { get; set; }
    }

    /// <summary>The message body of a receipt registration reply.</summary>
    [DebuggerStepThrough]
    [MessageContract(IsWrapped = false)]
    public class RegisterReceiptResponse1
    {
        /// <summary>
        /// Parameterless for the serializer, which creates the contract before filling the body.
        /// </summary>
        public RegisterReceiptResponse1()
        {
        }

        public RegisterReceiptResponse1(RegisterReceiptResponse registerReceiptResponse)
        {
            RegisterReceiptResponse = registerReceiptResponse;
        }

        /// <summary>
        /// With IsWrapped = false this element is the whole message body, with no wrapper around
        /// it.
        /// </summary>
        [MessageBodyMember(Namespace = "http://financnasprava.sk/garlelia/schema/v2", Order = 0)]
        public RegisterReceiptResponse RegisterReceiptResponse;
    }

    /// <summary>The message body of a location registration reply.</summary>
    [DebuggerStepThrough]
    [MessageContract(IsWrapped = false)]
    public class RegisterLocationResponse1
    {
        /// <summary>
        /// Parameterless for the serializer, which creates the contract before filling the body.
        /// </summary>
        public RegisterLocationResponse1()
        {
        }

        public RegisterLocationResponse1(RegisterLocationResponse registerLocationResponse)
        {
            RegisterLocationResponse = registerLocationResponse;
        }

        /// <summary>
        /// With IsWrapped = false this element is the whole message body, with no wrapper around
        /// it.
        /// </summary>
        [MessageBodyMember(Namespace = "http://financnasprava.sk/garlelia/schema/v2", Order = 0)]
        public RegisterLocationResponse RegisterLocationResponse;
    }
}
