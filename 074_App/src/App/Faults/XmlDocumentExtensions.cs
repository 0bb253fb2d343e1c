namespace App.Faults
{
    using System;
    using System.Xml;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Security.Cryptography.Xml;
    using global::Text;

    /// <summary>
    /// Useful extensions methods.
    /// </summary>
    internal static class XmlDocumentExtensions
    {
        /// <summary>
        /// Generates an X509 XML element from X509Certificate.
        /// </summary>
        /// <param name="xmlDoc">An <see cref="XmlDocument"/> object containing SOAP xml.</param>
        /// <param name="id">The element Id to use in reference. It must be the value of the tokenRef parameter in other methods.</param>
        /// <param name="certificate">The certificate object to use for generate the encoded base64 string.</param>
        /// <returns>Returns an XML element.</returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="xmlDoc"/> or <paramref name="certificate"/> is null.</exception>
        internal static XmlElement AddX509CertificateElement(this XmlDocument xmlDoc, string id, X509Certificate2 certificate)
        {
            if (xmlDoc == null)
            {
                throw new ArgumentNullException(nameof(xmlDoc));
            }

            if (certificate == null)
            {
                throw new ArgumentNullException(nameof(certificate));
            }

            // X509ContentType.Cert exports only the public certificate, never the private key. The
            // bytes are Base64-encoded as the token text.
            string encodedValue = Convert.ToBase64String(certificate.Export(X509ContentType.Cert));
            var BinarySecurityTokenElement = XmlDocumentExtensions2.CreateNamespacedElement(xmlDoc, SecurityConstants.WsuNamespace, StringTable.GetString47());
            BinarySecurityTokenElement.SetAttribute(StringTable.GetString48(), StringTable.GetString49());
            BinarySecurityTokenElement.SetAttribute(StringTable.GetString35(), StringTable.GetString36());
            // The id attribute sits in the wsse namespace, where IdAwareSignedXml searches when
            // the base lookup fails. The value must match the tokenRef used by CreateKeyInfo.
            XmlAttribute idAttribute = xmlDoc.CreateAttribute(SecurityConstants.WsseNamespace.Prefix, StringTable.GetString37(), SecurityConstants.WsseNamespace.NamespaceUri);
            idAttribute.InnerText = id;
            BinarySecurityTokenElement.SetAttributeNode(idAttribute);
            // Setting InnerText replaces any existing children with one text node.
            BinarySecurityTokenElement.InnerText = encodedValue;

            // The element is created in xmlDoc but not attached; the caller must insert it.
            return BinarySecurityTokenElement;
        }

        /// <summary>
        /// Creates a <see cref="KeyInfo"/> structure pointing to a SecurityToken identified by its unique ID.
        /// </summary>
        /// <param name="xmlDoc">An <see cref="XmlDocument"/> object containing SOAP xml.</param>
        /// <param name="tokenRef">Value of reference attribute.</param>
        /// <returns>Returns a <see cref="KeyInfo"/> structure pointing to a SecurityToken identified by its unique ID.</returns>
        internal static KeyInfo CreateKeyInfo(this XmlDocument xmlDoc, string tokenRef)
        {
            if (xmlDoc == null)
            {
                throw new ArgumentNullException(nameof(xmlDoc));
            }

            KeyInfo keyInfo = new KeyInfo();

            // Built in xmlDoc so it can be inserted there. The reference is tokenRef after the
            // same fixed prefix that SecurityTokenKeyInfoClause uses.
            var keyInfoElement = XmlDocumentExtensions2.CreateNamespacedElement(xmlDoc, SecurityConstants.WsuNamespace, StringTable.GetString31());
            var secTokenRef = XmlDocumentExtensions2.CreateNamespacedElement(xmlDoc, SecurityConstants.WsuNamespace, StringTable.GetString32());
            secTokenRef.SetAttribute(StringTable.GetString33(), StringTable.GetString34() + tokenRef);
            secTokenRef.SetAttribute(StringTable.GetString35(), StringTable.GetString36());
            keyInfoElement.AppendChild(secTokenRef);

            // KeyInfoNode wraps the prebuilt element, so the reference is emitted unchanged when
            // the KeyInfo is serialized.
            KeyInfoNode node = new KeyInfoNode(keyInfoElement);
            keyInfo.AddClause(node);

            return keyInfo;
        }
    }
}
