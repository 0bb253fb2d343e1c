/*
 * Helpers over XmlDocument. They read or copy the XML declaration, select an element by XPath and
 * throw when it is missing, create a prefixed element from an XmlNamespace, and wrap the
 * document's current markup in a WCF Message.
 */
using Text;
using System;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using System.Text;
using System.Xml;

namespace App.Faults
{
    internal static class XmlDocumentExtensions2
    {
        public static Encoding GetEncoding(this XmlDocument document)
        {
            XmlDeclaration declaration  = document.GetXmlDeclaration();
            // Returns null when there is no declaration or it names no encoding, and an unknown
            // name makes Encoding.GetEncoding throw. For example, encoding="utf-8" in the
            // declaration yields UTF-8.
            return declaration != null && !string.IsNullOrEmpty(declaration.Encoding) ? Encoding.GetEncoding(declaration.Encoding) : null;
        }

        public static XmlDeclaration GetXmlDeclaration(this XmlDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(StringTable.GetString17());
            }

            // Only direct children of the document are searched, and the declaration, when
            // present, is normally the first of them.
            return document.ChildNodes.OfType<XmlDeclaration>().FirstOrDefault();
        }

        public static bool CopyXmlDeclaration(this XmlDocument target, XmlDocument source)
        {
            if (target == null)
            {
                throw new ArgumentNullException(StringTable.GetString18());
            }
            if (source == null)
            {
                throw new ArgumentNullException(StringTable.GetString19());
            }

            XmlDeclaration sourceDeclaration = source.GetXmlDeclaration();
            if (sourceDeclaration == null)
            {
                return false;
            }

            // AppendChild places the copy after any existing children, so call this on an empty
            // target to get the declaration first.
            XmlDeclaration targetDeclaration = target.CreateXmlDeclaration(sourceDeclaration.Version, sourceDeclaration.Encoding, sourceDeclaration.Standalone);
            target.AppendChild(targetDeclaration);
            return true;
        }

        public static XmlElement SelectRequiredElement(this XmlDocument document, string xpath, XmlNamespaceManager xmlNamespaceManager)
        {
            if (document == null)
            {
                throw new ArgumentNullException(StringTable.GetString17());
            }

            // SelectSingleNode returns the first match in document order. Any prefix used in xpath
            // must be registered in xmlNamespaceManager, or the selection throws XPathException.
            XmlNode node = document.SelectSingleNode(xpath, xmlNamespaceManager);
            if (node == null)
            {
                throw new InvalidOperationException(StringTable.GetString20() + xpath + StringTable.GetString21());
            }

            // A match that is an attribute or a text node is rejected with a different message
            // than a missing match.
            XmlElement element = node as XmlElement;
            if (element != null)
            {
                return element;
            }
            else
            {
                throw new InvalidOperationException(StringTable.GetString22());
            }
        }

        public static XmlElement CreateNamespacedElement(this XmlDocument document, XmlNamespace xmlNamespace, string name)
        {
            if (document == null)
            {
                throw new ArgumentNullException(StringTable.GetString17());
            }
            if (xmlNamespace == null)
            {
                throw new ArgumentNullException(StringTable.GetString23());
            }

            // The element is created but not inserted, so the caller must append it.
            return document.CreateElement(xmlNamespace.Prefix, name, xmlNamespace.NamespaceUri);
        }

        public static Message CreateMessageFromXml(this XmlDocument document, MessageVersion messageVersion, string action)
        {
            if (document == null) throw new ArgumentNullException(StringTable.GetString17());

            // Reads from a snapshot of OuterXml; later edits to document do not reach the reader.
            // The message reads its body from the reader later, so the reader stays open.
            StringReader stringContent = new StringReader(document.OuterXml);
            XmlReader xmlReader = XmlReader.Create(stringContent);
            return Message.CreateMessage(messageVersion, action, xmlReader);
        }
    }
}
