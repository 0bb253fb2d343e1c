using WellaLio.Core.Data;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Security;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace WellaLio.Factories
{
    public static class CertificateHelper
    {
        public static Certificate Create(string xmlFilePath, SecureString password)
        {
            if (string.IsNullOrWhiteSpace(xmlFilePath))
            {
                throw new System.ArgumentException("Nesprávna cesta k XML súboru.", nameof(xmlFilePath));
            }

            using (var fileStream = new FileStream(xmlFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return Create(fileStream, password);
            }
        }

        public static Certificate Create(Stream stream, SecureString password)
        {
            if (stream == null)
            {
                throw new System.ArgumentNullException(nameof(stream));
            }
            if (password == null)
            {
                throw new System.ArgumentNullException(nameof(password));
            }

            var serializer = new XmlSerializer(typeof(AuthData));

            using (var reader = XmlReader.Create(stream))
            {
                var deserializedAuthData = serializer.Deserialize(reader) as AuthData;

                var certificateAlias = new CertificateAlias(deserializedAuthData.CertificateAlias);
                var data = deserializedAuthData.Data;

                return new Certificate(certificateAlias, data, password);
            }
        }

        [GeneratedCode("xsd", "4.6.1055.0")]
        [Serializable()]
        [DebuggerStepThrough()]
        [DesignerCategory("code")]
        [XmlType(AnonymousType = true, Namespace = "http://financnasprava.sk/garlelia/udaje/schema/v2")]
        [XmlRoot(Namespace = "http://financnasprava.sk/garlelia/udaje/schema/v2", IsNullable = false)]
        public class AuthData : KeyStoreCType
        {
        }

        [GeneratedCode("xsd", "4.6.1055.0")]
        [Serializable()]
        [XmlType(Namespace = "http://financnasprava.sk/garlelia/udaje/schema/v2")]
        public enum KeyStoreTypeType
        {
            PKCS12,
        }

        [GeneratedCode("xsd", "4.6.1055.0")]
        [DebuggerStepThrough()]
        [DesignerCategory("code")]
        [XmlType(Namespace = "http://financnasprava.sk/garlelia/udaje/schema/v2")]
        [Serializable()]
        public class KeyStoreCType
        {
            KeyStoreTypeType keyStoreTypeField;

            byte[] dataField;
            string certificateAliasField;

            public KeyStoreTypeType KeyStoreType
            {
                get
                {
                    return keyStoreTypeField;
                }
                set
                {
                    keyStoreTypeField = value;
                }
            }

            [XmlElement(DataType = "base64Binary")]
            public byte[] Data
            {
                get
                {
                    return dataField;
                }
                set
                {
                    dataField = value;
                }
            }

            public string CertificateAlias
            {
                get
                {
                    return certificateAliasField;
                }
                set
                {
                    certificateAliasField = value;
                }
            }
        }
    }
}
