/*
 * Extends SignedXml id resolution so that a reference can also target an element whose id
 * attribute is in the WsUtility namespace.
 */
using System.Security.Cryptography.Xml;
using System.Xml;
using static Messages.Strings;

namespace Assertions
{
	sealed class ReceiptSignedXml : SignedXml
	{
        public ReceiptSignedXml(XmlElement element) : base(element)
        {
        }

        public override XmlElement GetIdElement(XmlDocument xmlDocument, string id)
        {
            XmlElement element = base.GetIdElement(xmlDocument, id);
            if (element != null)
                return element;

            // Ids that contain quotes are not looked up, because the id is pasted into an XPath
            // string literal below.
            if (id == null || id.IndexOfAny(new[] { '\'', '"' }) >= 0)
                return null;

            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
            namespaceManager.AddPrefixNamespace(SoapNamespaces.WsUtility);

            return xmlDocument.SelectSingleNode($@"{Ci()}{SoapNamespaces.WsUtility.Prefix}{CJ()}{id}{Cj()}", namespaceManager) as XmlElement;
        }
    }
}
