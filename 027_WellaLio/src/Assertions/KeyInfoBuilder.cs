/*
 * Builds the WS-Security XML pieces that carry a signing certificate. One is a token element
 * holding the certificate in base64 under an id. The other is a KeyInfo whose security token
 * reference points back to that id. Both are created in the given document's context and returned
 * to the caller without being inserted.
 */
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using static Messages.Strings;

namespace Assertions
{
	static class KeyInfoBuilder
	{
		internal static XmlElement AddCertificateElement(this XmlDocument document, string tokenId, global::VatRates.SigningCertificate certificate)
		{
			if (document == null)
				throw new ArgumentNullException(CN());
			if (certificate == null)
				throw new ArgumentNullException(bV());

			// Exporting as X509ContentType.Cert writes only the public certificate, so no private
			// key data reaches the XML.
			string encodedCertificate = Convert.ToBase64String(certificate.Export(X509ContentType.Cert));

			XmlElement tokenElement = document.CreateElementWithNamespace(SoapNamespaces.WsSecurity, Cn());
			tokenElement.SetAttribute(CO(), Co());
			tokenElement.SetAttribute(CH(), Ch());

			// The id is put in the WsUtility namespace, the same namespace that ReceiptSignedXml
			// searches when it resolves ids that the base class cannot find.
			XmlAttribute idAttribute = document.CreateAttribute(SoapNamespaces.WsUtility.Prefix, CI(), SoapNamespaces.WsUtility.URI);
			idAttribute.InnerText = tokenId;
			tokenElement.SetAttributeNode(idAttribute);
			tokenElement.InnerText = encodedCertificate;

            return tokenElement;
        }

        internal static KeyInfo CreateKeyInfoWithName(this XmlDocument document, string tokenId)
        {   
            if (document == null)
                throw new ArgumentNullException(CN());

            KeyInfo keyInfo = new KeyInfo();

            XmlElement tokenReference = document.CreateElementWithNamespace(SoapNamespaces.WsSecurity, CF());

            XmlElement reference = document.CreateElementWithNamespace(SoapNamespaces.WsSecurity, Cf());
            // The reference value is the Cg() prefix joined to the token id, the same prefix that
            // SignDocument puts before the body id in its reference URI.
            reference.SetAttribute(CG(), Cg() + tokenId);
            reference.SetAttribute(CH(), Ch());
            tokenReference.AppendChild(reference);

			KeyInfoNode keyInfoNode = new KeyInfoNode(tokenReference);
            keyInfo.AddClause(keyInfoNode);

            return keyInfo;
        }
    }
}
