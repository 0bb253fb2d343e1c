using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using WellaLio.Core.Data;

namespace WellaLio.Factories
{
    public class IdentityFactory
    {
        public static Identity Create(string xmlFilePath, bool hasRegistrationException)
        {
            if (string.IsNullOrWhiteSpace(xmlFilePath))
                throw new ArgumentException("Nesprávna cesta XML súboru.", nameof(xmlFilePath));

            using (FileStream stream = new FileStream(xmlFilePath, FileMode.Open, FileAccess.Read))
            {
                return Create(stream, hasRegistrationException);
            }
        }

        public static Identity Create(Stream stream, bool hasRegistrationException)
        {
            if (stream is null)
                throw new ArgumentNullException(nameof(stream));

            XmlSerializer serializer = new XmlSerializer(typeof(IdentityData));

            IdentityData data = serializer.Deserialize(stream) as IdentityData;

            Identity identity = data.ToIdentity(hasRegistrationException);

            return identity;
        }

        #region SERIALIZATION CLASSES

        #pragma warning disable 1591

        [Serializable]
        [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
        [DesignerCategoryAttribute("code")]
        [DebuggerStepThroughAttribute()]
        [XmlTypeAttribute(AnonymousType=true, Namespace="http://financnasprava.sk/garlelia/udaje/schema/v2")]
        [XmlRootAttribute(Namespace="http://financnasprava.sk/garlelia/udaje/schema/v2", IsNullable=false)]
        public class IdentityData : CorporateBodyCType
        {
            internal Identity ToIdentity(bool hasRegistrationException)
            {
                CorporateBodyFullName fullName = new CorporateBodyFullName(CorporateBodyFullName);
                DIC dic = new DIC(Dic);

                IdentityOrganizationUnit organizationUnit = OrganizationUnit.ToIdentityOrganizationUnit(hasRegistrationException);
                IdentityPhysicalAddress physicalAddress = PhysicalAddress.ToIdentityPhysicalAddress();

                var infoResult = new IdentityInfo(dic, fullName, organizationUnit, physicalAddress);

                if (!string.IsNullOrEmpty(IcDph))
                    infoResult.VatRegistration = new ICDPH(IcDph);

                if (!string.IsNullOrEmpty(Ico))
                    infoResult.ICO = new ICO(Ico);

                return new Identity(infoResult);
            }
        }

        [Serializable]
        [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
        [DesignerCategoryAttribute("code")]
        [DebuggerStepThroughAttribute()]
        [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://financnasprava.sk/garlelia/udaje/schema/v2")]
        public class OrganizationUnitCType {
            private string organizationUnitNameField;
            
            private PhysicalAddressCType physicalAddressField;
            
            private string cashRegisterCodeField;
            
            private CashRegisterTypeType cashRegisterTypeField;

            internal IdentityOrganizationUnit ToIdentityOrganizationUnit(bool hasRegistrationException)
            {
                var cashRegisterCode = new ORPCode(CashRegisterCode);
                CashRegisterType cashRegisterType = GetCashRegisterType(CashRegisterType);

                IdentityOrganizationUnitName organizationUnitName = null;
                if (!string.IsNullOrEmpty(OrganizationUnitName))
                    organizationUnitName = new IdentityOrganizationUnitName(OrganizationUnitName);

                IdentityPhysicalAddress physicalAddress = PhysicalAddress?.ToIdentityPhysicalAddress();

                return new IdentityOrganizationUnit(cashRegisterCode, cashRegisterType, hasRegistrationException, organizationUnitName, physicalAddress);
            }

            private static CashRegisterType GetCashRegisterType(CashRegisterTypeType self)
            {
                switch (self)
                {
                    case CashRegisterTypeType.STANDARD:
                        return Core.Data.CashRegisterType.Standard;

                    case CashRegisterTypeType.PORTABLE:
                        return Core.Data.CashRegisterType.Portable;

                    default:
                        throw new NotImplementedException("Unknown Cash Register Type.");
                }
            }

            public string OrganizationUnitName {
                get {
                    return this.organizationUnitNameField;
                }
                set {
                    this.organizationUnitNameField = value;
                }
            }
            
            public PhysicalAddressCType PhysicalAddress {
                get {
                    return this.physicalAddressField;
                }
                set {
                    this.physicalAddressField = value;
                }
            }
            
            public string CashRegisterCode {
                get {
                    return this.cashRegisterCodeField;
                }
                set {
                    this.cashRegisterCodeField = value;
                }
            }
            
            public CashRegisterTypeType CashRegisterType {
                get {
                    return this.cashRegisterTypeField;
                }
                set {
                    this.cashRegisterTypeField = value;
                }
            }
        }

        [Serializable]
        [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
        [DesignerCategoryAttribute("code")]
        [DebuggerStepThroughAttribute()]
        [XmlTypeAttribute(Namespace="http://financnasprava.sk/garlelia/udaje/schema/v2")]
        public class PhysicalAddressCType
        {
            private string countryField;
            
            private string municipalityField;
            
            private string streetNameField;
            
            private string buildingNumberField;
            
            private string propertyRegistrationNumberField;

            private DeliveryAddressCType deliveryAddressField;

            internal IdentityPhysicalAddress ToIdentityPhysicalAddress()
            {
                IdentityDeliveryAddress deliveryAddress = DeliveryAddress?.ToIdentityDeliveryAddress();

                return new IdentityPhysicalAddress(
                    Country,
                    Municipality,
                    StreetName,
                    BuildingNumber,
                    PropertyRegistrationNumber,
                    deliveryAddress);
            }

            public string Country {
                get {
                    return this.countryField;
                }
                set {
                    this.countryField = value;
                }
            }
            
            public string Municipality {
                get {
                    return this.municipalityField;
                }
                set {
                    this.municipalityField = value;
                }
            }
            
            public string StreetName {
                get {
                    return this.streetNameField;
                }
                set {
                    this.streetNameField = value;
                }
            }
            
            public string BuildingNumber {
                get {
                    return this.buildingNumberField;
                }
                set {
                    this.buildingNumberField = value;
                }
            }
            
            public string PropertyRegistrationNumber {
                get {
                    return this.propertyRegistrationNumberField;
                }
                set {
                    this.propertyRegistrationNumberField = value;
                }
            }
            
            public DeliveryAddressCType DeliveryAddress {
                get {
                    return this.deliveryAddressField;
                }
                set {
                    this.deliveryAddressField = value;
                }
            }
        }

        [Serializable]
        [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
        [XmlTypeAttribute(Namespace="http://financnasprava.sk/garlelia/udaje/schema/v2")]
        public enum CashRegisterTypeType {
            STANDARD,
            
            PORTABLE,
        }

        [Serializable]
        [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
        [DesignerCategoryAttribute("code")]
        [DebuggerStepThroughAttribute()]
        [XmlTypeAttribute(Namespace="http://financnasprava.sk/garlelia/udaje/schema/v2")]
        public class DeliveryAddressCType
        {
            private string postalCodeField;

            internal IdentityDeliveryAddress ToIdentityDeliveryAddress()
            {
                return new IdentityDeliveryAddress(PostalCode);
            }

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

        [Serializable]
        [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
        [DesignerCategoryAttribute("code")]
        [DebuggerStepThroughAttribute()]
        [XmlTypeAttribute(Namespace="http://financnasprava.sk/garlelia/udaje/schema/v2")]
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

        #endregion
        #pragma warning restore 1591
    }
}
