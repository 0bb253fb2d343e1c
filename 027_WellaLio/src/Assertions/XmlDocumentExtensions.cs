/*
 * Small XmlDocument helpers used by the signing code and by message building. Looking up the
 * declaration feeds both encoding detection and declaration copying. Selecting a required element
 * turns a missing XPath match into an exception. A document can also be re-read from its text into
 * a SOAP Message.
 */
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using System.Text;
using System.Xml;
using static Messages.Strings;

namespace Assertions
{
	static class XmlDocumentExtensions
	{
        public static Encoding GetEncoding(this XmlDocument document)
        {   
            XmlDeclaration declaration = GetXmlDeclaration(document);
            // Returns null rather than a default encoding when there is no declaration or the
            // declaration names no encoding; an unrecognized encoding name makes
            // Encoding.GetEncoding throw.
            return declaration != null && !string.IsNullOrEmpty(declaration.Encoding) ? Encoding.GetEncoding(declaration.Encoding) : null;
        }

        public static XmlDeclaration GetXmlDeclaration(this XmlDocument document)
        {
            if (document == null)
                throw new ArgumentNullException(Y());

            // Only top-level children are searched, and the first declaration found is returned.
            return document.ChildNodes.OfType<XmlDeclaration>().FirstOrDefault();
        }

        public static bool CopyXmlDeclaration(this XmlDocument target, XmlDocument source)
        {
            if (target == null)
                throw new ArgumentNullException(by());

            if (source == null)
                throw new ArgumentNullException(bZ());

            XmlDeclaration xmlDeclarationSource = source.GetXmlDeclaration();
            if (xmlDeclarationSource == null)
                return false;

            // The declaration is created by the target and appended as its last child. When the
            // source has no declaration, nothing changes and false is returned.
            XmlDeclaration declaration = target.CreateXmlDeclaration(xmlDeclarationSource.Version, xmlDeclarationSource.Encoding, xmlDeclarationSource.Standalone);
            target.AppendChild(declaration);

            return true;
        }

        public static XmlElement SelectRequiredElement(this XmlDocument document, string xpath, XmlNamespaceManager namespaceManager)
        {
            if (document == null)
                throw new ArgumentNullException(Y());

            XmlNode node = document.SelectSingleNode(xpath, namespaceManager);
            // There are two distinct failures: no match throws with the XPath in the message, and
            // a match that is not an element, such as an attribute, throws a separate error.
            if (node == null)
                throw new InvalidOperationException(bz() + xpath + CA());

            return node as XmlElement ?? throw new InvalidOperationException(Ca());
        }

        public static XmlElement CreateElementWithNamespace(this XmlDocument document, XmlNamespaceDefinition namespaceDefinition, string localName)
        {   
            if (document == null)
                throw new ArgumentNullException(Y());
            if (namespaceDefinition == null)
                throw new ArgumentNullException(CB());
            // Prefix, local name and namespace URI are set together, so the element serializes
            // with the definition's own prefix.
            return document.CreateElement(namespaceDefinition.Prefix, localName, namespaceDefinition.URI);
        }

        public static Message ToSoapMessage(this XmlDocument document, MessageVersion version, string action)
        {   
            if (document == null)
                throw new ArgumentNullException(Y());

            // The document is re-parsed from its serialized text, so later edits to the document
            // do not reach the message; the reader is not disposed here because the message reads
            // its body from it.
            StringReader stringReader = new StringReader(document.OuterXml);
            XmlReader reader = XmlReader.Create(stringReader);

            return Message.CreateMessage(version, action, reader);
        }
    }
}
