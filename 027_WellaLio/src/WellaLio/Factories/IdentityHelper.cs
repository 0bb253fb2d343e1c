using WellaLio.Core.Data;
using WellaLio.Extensions;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace WellaLio.Factories
{
    public static class IdentityHelper
    {
        public static Identity Create(string xmlFilePath, bool hasRegistrationException)
        {
            if (string.IsNullOrWhiteSpace(xmlFilePath))
            {
                throw new System.ArgumentException("Nesprávna cesta XML súboru.", nameof(xmlFilePath));
            }

            using (var fileStream = new FileStream(xmlFilePath, FileMode.Open, FileAccess.Read))
            {
                return Create(fileStream, hasRegistrationException);
            }
        }

        public static Identity Create(Stream stream, bool hasRegistrationException)
        {
            if (stream == null)
            {
                throw new System.ArgumentNullException(nameof(stream));
            }

            var serializer = new XmlSerializer(typeof(IdentityData));

            using (var reader = XmlReader.Create(stream))
            {
                var deserializedIdentityData = (IdentityData)serializer.Deserialize(reader);
                return deserializedIdentityData.ToIdentity(hasRegistrationException);
            }
        }

        [GeneratedCode("xsd", "4.6.1055.0")]
        [Serializable()]
        [DebuggerStepThrough()]
        [DesignerCategory("code")]
        [XmlType(AnonymousType = true, Namespace = "http://financnasprava.sk/garlelia/udaje/schema/v2")]
        [XmlRoot(Namespace = "http://financnasprava.sk/garlelia/udaje/schema/v2", IsNullable = false)]
        public class IdentityData : CorporateBodyCType
        {
        }

        [GeneratedCode("xsd", "4.6.1055.0")]
        [DebuggerStepThrough()]
        [DesignerCategory("code")]
        [XmlType(Namespace = "http://financnasprava.sk/garlelia/udaje/schema/v2")]
        [Serializable()]
        public class CorporateBodyCType
        {
            private string dicField;
            private string icoField;
            private string icDphField;
            private string corporateBodyFullNameField;
            private OrganizationUnitCType organizationUnitField;
            private PhysicalAddressCType physicalAddressField;

            public string Dic
            {
                get
                {
                    return this.dicField;
                }
                set
                {
                    this.dicField = value;
                }
            }

            public string Ico
            {
                get
                {
                    return this.icoField;
                }
                set
                {
                    this.icoField = value;
                }
            }

            public string IcDph
            {
                get
                {
                    return this.icDphField;
                }
                set
                {
                    this.icDphField = value;
                }
            }

            public string CorporateBodyFullName
            {
                get
                {
                    return this.corporateBodyFullNameField;
                }
                set
                {
                    this.corporateBodyFullNameField = value;
                }
            }

            public OrganizationUnitCType OrganizationUnit
            {
                get
                {
                    return this.organizationUnitField;
                }
                set
                {
                    this.organizationUnitField = value;
                }
            }

            public PhysicalAddressCType PhysicalAddress
            {
                get
                {
                    return this.physicalAddressField;
                }
                set
                {
                    this.physicalAddressField = value;
                }
            }
        }

        [GeneratedCode("xsd", "4.6.1055.0")]
        [DebuggerStepThrough()]
        [DesignerCategory("code")]
        [XmlType(Namespace = "http://financnasprava.sk/garlelia/udaje/schema/v2")]
        [Serializable()]
        public class OrganizationUnitCType
        {
            private string organizationUnitNameField;
            private PhysicalAddressCType physicalAddressField;
            private string cashRegisterCodeField;
            private CashRegisterTypeType cashRegisterTypeField;

            public string OrganizationUnitName
            {
                get
                {
                    return this.organizationUnitNameField;
                }
                set
                {
                    this.organizationUnitNameField = value;
                }
            }

            public PhysicalAddressCType PhysicalAddress
            {
                get
                {
                    return this.physicalAddressField;
                }
                set
                {
                    this.physicalAddressField = value;
                }
            }

            public string CashRegisterCode
            {
                get
                {
                    return this.cashRegisterCodeField;
                }
                set
                {
                    this.cashRegisterCodeField = value;
                }
            }

            public CashRegisterTypeType CashRegisterType
            {
                get
                {
                    return this.cashRegisterTypeField;
                }
                set
                {
                    this.cashRegisterTypeField = value;
                }
            }
        }

        [GeneratedCode("xsd", "4.6.1055.0")]
        [Serializable()]
        [XmlType(Namespace = "http://financnasprava.sk/garlelia/udaje/schema/v2")]
        public enum CashRegisterTypeType
        {
            STANDARD,
            PORTABLE,
        }

        [GeneratedCode("xsd", "4.6.1055.0")]
        [DebuggerStepThrough()]
        [DesignerCategory("code")]
        [XmlType(Namespace = "http://financnasprava.sk/garlelia/udaje/schema/v2")]
        [Serializable()]
        public class PhysicalAddressCType
        {
            private string countryField;
            private string municipalityField;
            private string streetNameField;
            private string buildingNumberField;
            private string propertyRegistrationNumberField;
            private DeliveryAddressCType deliveryAddressField;

            public string Country
            {
                get
                {
                    return this.countryField;
                }
                set
                {
                    this.countryField = value;
                }
            }

            public string Municipality
            {
                get
                {
                    return this.municipalityField;
                }
                set
                {
                    this.municipalityField = value;
                }
            }

            public string StreetName
            {
                get
                {
                    return this.streetNameField;
                }
                set
                {
                    this.streetNameField = value;
                }
            }

            public string BuildingNumber
            {
                get
                {
                    return this.buildingNumberField;
                }
                set
                {
                    this.buildingNumberField = value;
                }
            }

            public string PropertyRegistrationNumber
            {
                get
                {
                    return this.propertyRegistrationNumberField;
                }
                set
                {
                    this.propertyRegistrationNumberField = value;
                }
            }

            public DeliveryAddressCType DeliveryAddress
            {
                get
                {
                    return this.deliveryAddressField;
                }
                set
                {
                    this.deliveryAddressField = value;
                }
            }
        }

        [GeneratedCode("xsd", "4.6.1055.0")]
        [DebuggerStepThrough()]
        [DesignerCategory("code")]
        [XmlType(Namespace = "http://financnasprava.sk/garlelia/udaje/schema/v2")]
        [Serializable()]
        public class DeliveryAddressCType
        {
            string postalCodeField;

            public string PostalCode
            {
                get
                {
                    return this.postalCodeField;
                }
                set
                {
                    this.postalCodeField = value;
                }
            }
        }
    }
}
