using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Security;
using System.Xml.Serialization;
using WellaLio.Core.Data;

namespace WellaLio.Factories
{
    public class CertificateFactory
    {
        /// <summary>
        /// The NOP (QR payment notification) server environment of a certificate's DIC: the testing DIC is the integration
        /// server's, every other DIC the production server's.
        /// </summary>
        internal static VatRates.ServiceEnvironment ResolveEnvironment(DistinguishedNameParts dic)
            => dic == (DistinguishedNameParts)Messages.Strings.TestingDIC ? VatRates.ServiceEnvironment.Integration : VatRates.ServiceEnvironment.Production;

        public static Certificate Create(string xmlFilePath, SecureString password)
        {
            if (string.IsNullOrWhiteSpace(xmlFilePath))
                throw new ArgumentException("Nesprávna cesta k XML súboru.", nameof(xmlFilePath));

            using (FileStream stream = new FileStream(xmlFilePath, FileMode.Open, FileAccess.Read))
            {
                return Create(stream, password);
            }
        }

        public static Certificate Create(Stream stream, SecureString password)
        {
            if (stream is null)
                throw new ArgumentNullException(nameof(stream));

            if (password is null)
                throw new ArgumentNullException(nameof(password));

            XmlSerializer serializer = new XmlSerializer(typeof(AuthData));

            AuthData data = serializer.Deserialize(stream) as AuthData;

            CertificateAlias alias = new CertificateAlias(data.CertificateAlias);
            byte[] collection = data.Data;

            var certificate = new Certificate(alias, collection, password);

            return certificate;
        }

        #region Serialization Data Classes
        #pragma warning disable 1591

        [Serializable]
        [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
        [DesignerCategoryAttribute("code")]
        [DebuggerStepThroughAttribute()]
        [XmlTypeAttribute(AnonymousType=true, Namespace="http://financnasprava.sk/garlelia/udaje/schema/v2")]
        [XmlRootAttribute(Namespace="http://financnasprava.sk/garlelia/udaje/schema/v2", IsNullable=false)]
        public class AuthData : KeyStoreCType
        {
        }

        [Serializable]
        [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
        [XmlTypeAttribute(Namespace="http://financnasprava.sk/garlelia/udaje/schema/v2")]
        public enum KeyStoreTypeType
        {
            PKCS12,
        }

        [Serializable]
        [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
        [DesignerCategoryAttribute("code")]
        [DebuggerStepThroughAttribute()]
        [XmlTypeAttribute(Namespace="http://financnasprava.sk/garlelia/udaje/schema/v2")]
        public class KeyStoreCType
        {
            private KeyStoreTypeType keyStoreTypeField;

            private byte[] dataField;

            private string certificateAliasField;

            public KeyStoreTypeType KeyStoreType
            {
                get
                {
                    return this.keyStoreTypeField;
                }
                set
                {
                    this.keyStoreTypeField = value;
                }
            }

            [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
            public byte[] Data
            {
                get
                {
                    return this.dataField;
                }
                set
                {
                    this.dataField = value;
                }
            }

            public string CertificateAlias
            {
                get
                {
                    return this.certificateAliasField;
                }
                set
                {
                    this.certificateAliasField = value;
                }
            }
        }

        #pragma warning restore 1591
        #endregion
    }
}
