using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using FaultDetails;

namespace WellaLioClient.DTOs
{
    /// <remarks/>
    [GeneratedCode("svcutil", "4.6.1055.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public class RegisterReceiptRequest : RegisterReceiptRequestCType
    {
    }

    /// <remarks/>
    [GeneratedCode("svcutil", "4.6.1055.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public class RegisterReceiptRequestCType
    {
        private RegisterReceiptRequestHeaderCType headerField;
        private ReceiptDataCType receiptDataField;
        private ValidationCodeCType validationCodeField;

        /// <remarks/>
        [XmlElement(Order = 0)]
        public RegisterReceiptRequestHeaderCType Header
        {
            get => headerField;
            set => headerField = value;
        }

        /// <remarks/>
        [XmlElement(Order = 1)]
        public ReceiptDataCType ReceiptData
        {
            get => receiptDataField;
            set => receiptDataField = value;
        }

        /// <remarks/>
        [XmlElement(Order = 2)]
        public ValidationCodeCType ValidationCode
        {
            get => validationCodeField;
            set => validationCodeField = value;
        }
    }

    /// <remarks/>
    [GeneratedCode("svcutil", "4.6.1055.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public class RegisterReceiptRequestHeaderCType : HeaderRequestCType
    {
        private bool exceptionField;

        /// <remarks/>
        [XmlAttribute]
        public bool Exception
        {
            get => exceptionField;
            set => exceptionField = value;
        }
    }

    /// <remarks/>
    [GeneratedCode("svcutil", "4.6.1055.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    [XmlInclude(typeof(RegisterReceiptRequestHeaderCType))]
    [XmlInclude(typeof(RegisterLocationRequestHeaderCType))]
    public class HeaderRequestCType
    {
        private string uuidField;
        private string requestDateStringField;
        private uint sendingCountField;
        private string swIdField;

        /// <remarks/>
        [XmlAttribute]
        public string Uuid
        {
            get => uuidField;
            set => uuidField = value;
        }

        /// <remarks/>
        [XmlAttribute("RequestDate")]
        public string RequestDateString
        {
            get => requestDateStringField;
            set => requestDateStringField = value;
        }

        /// <remarks/>
        [XmlIgnore]
        public DateTimeOffset RequestDate
        {
            get => GarleLiaDateTime.ParseTimestamp(RequestDateString);
            set => RequestDateString = GarleLiaDateTime.FormatTimestamp(value);
        }

        /// <remarks/>
        [XmlAttribute]
        public uint SendingCount
        {
            get => sendingCountField;
            set => sendingCountField = value;
        }

        /// <remarks/>
        [XmlAttribute]
        public string SwId
        {
            get => swIdField;
            set => swIdField = value;
        }
    }

    /// <remarks/>
    [GeneratedCode("svcutil", "4.6.1055.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public class PhysicalAddressSRCType
    {
        private string municipalityField;
        private string streetNameField;
        private string buildingNumberField;
        private ulong propertyRegistrationNumberField;
        private bool propertyRegistrationNumberFieldSpecified;
        private string postalCodeField;

        /// <remarks/>
        [XmlAttribute]
        public string Municipality
        {
            get => municipalityField;
            set => municipalityField = value;
        }

        /// <remarks/>
        [XmlAttribute]
        public string StreetName
        {
            get => streetNameField;
            set => streetNameField = value;
        }

        /// <remarks/>
        [XmlAttribute]
        public string BuildingNumber
        {
            get => buildingNumberField;
            set => buildingNumberField = value;
        }

        /// <remarks/>
        [XmlAttribute]
        public ulong PropertyRegistrationNumber
        {
            get => propertyRegistrationNumberField;
            set => propertyRegistrationNumberField = value;
        }

        /// <remarks/>
        [XmlIgnore]
        public bool PropertyRegistrationNumberSpecified
        {
            get => propertyRegistrationNumberFieldSpecified;
            set => propertyRegistrationNumberFieldSpecified = value;
        }

        /// <remarks/>
        [XmlAttribute]
        public string PostalCode
        {
            get => postalCodeField;
            set => postalCodeField = value;
        }
    }

    /// <remarks/>
    [GeneratedCode("svcutil", "4.6.1055.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public class GpsCType
    {
        private decimal axisXField;
        private decimal axisYField;

        /// <remarks/>
        [XmlAttribute]
        public decimal AxisX
        {
            get => axisXField;
            set => axisXField = value;
        }

        /// <remarks/>
        [XmlAttribute]
        public decimal AxisY
        {
            get => axisYField;
            set => axisYField = value;
        }
    }

    /// <remarks/>
    [GeneratedCode("svcutil", "4.6.1055.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public class LocationDataCType
    {
        private object itemField;

        /// <remarks/>
        [XmlElement("Gps", typeof(GpsCType), Order = 0)]
        [XmlElement("Other", typeof(string), Order = 0)]
        [XmlElement("PhysicalAddress", typeof(PhysicalAddressSRCType), Order = 0)]
        public object Item
        {
            get => itemField;
            set => itemField = value;
        }
    }
}
