/*
 * Extension helpers over XmlDocument. They turn a document into a WCF message, read or copy its
 * XML declaration, derive its encoding, find a required element by XPath and create a prefixed
 * element from a QualifiedName. GetEncoding builds on GetXmlDeclaration. Lookups that find nothing
 * either return null or false, or throw InvalidOperationException, depending on the method.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using System.Text;
using System.Xml;
using JetBrains.Annotations;
using static Text.StringTable;

namespace FaultDetails
{
    internal static class XmlDocumentExtensions2
    {
        public static Message ToSoapMessage(this XmlDocument document, MessageVersion messageVersion, string action)
        {
            if (document == null)
            {
                throw new ArgumentNullException(GetString31());
            }

            // The document is reparsed from its text, and the result becomes the message body
            // under the given action. The message reads its body from the reader later, so the
            // reader stays open.
            var stringReader = new StringReader(document.OuterXml);
            var xmlReader = XmlReader.Create(stringReader);
            return Message.CreateMessage(messageVersion, action, xmlReader);
        }

        /// <summary>
        /// Returns null when there is no declaration or it names no encoding. An encoding name the platform does not know
        /// throws ArgumentException.
        /// </summary>
        public static Encoding GetEncoding(this XmlDocument document)
        {
            var xmlDeclaration = document.GetXmlDeclaration();
            // Encoding is an empty string when the declaration has no encoding attribute, so that
            // case also gives null.
            if (xmlDeclaration != null && !string.IsNullOrEmpty(xmlDeclaration.Encoding))
            {
                return Encoding.GetEncoding(xmlDeclaration.Encoding);
            }
            else
            {
                return null;
            }
        }

        public static XmlDeclaration GetXmlDeclaration(this XmlDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(GetString31());
            }
            // Only direct children are searched. A declaration can only be the document's first
            // node, so this returns it or null.
            return document.ChildNodes.OfType<XmlDeclaration>().FirstOrDefault();
        }

        public static bool CopyXmlDeclaration([NotNull] this XmlDocument document, [NotNull]XmlDocument source)
        {
            if (document == null)
            {
                throw new ArgumentNullException(GetString32());
            }
            if (source == null)
            {
                throw new ArgumentNullException(GetString33());
            }

            var declaration = source.GetXmlDeclaration();
            if (declaration == null)
            {
                return false;
            }

            // Empty Encoding and Standalone values are accepted and leave those attributes out of
            // the new declaration.
            var newDeclaration = document.CreateXmlDeclaration(declaration.Version, declaration.Encoding, declaration.Standalone);
            // A declaration must be a document's first node. Appending it succeeds only when the
            // target has no nodes yet, so call this before adding any content.
            document.AppendChild(newDeclaration);

            return true;
        }

        public static XmlElement SelectRequiredElement([NotNull] this XmlDocument document, [NotNull] string xpath, [CanBeNull] XmlNamespaceManager namespaceManager)
        {
            if (document == null)
            {
                throw new ArgumentNullException(GetString31());
            }

            // Prefixed XPath steps need the manager to resolve them. A null manager works only for
            // paths without prefixes.
            var node = document.SelectSingleNode(xpath, namespaceManager);
            if (node == null)
            {
                throw new InvalidOperationException(GetString34() + xpath + GetString35());
            }

            // A match that is an attribute or a text node is not returned. It throws like a
            // missing match, but with its own message.
            var element = node as XmlElement;
            if (element != null)
            {
                return element;
            }
            else
            {
                throw new InvalidOperationException(GetString36());
            }
        }

        [NotNull]
        public static XmlElement CreateQualifiedElement([NotNull] this XmlDocument document, [NotNull] QualifiedName @namespace, [NotNull] string localName)
        {
            if (document == null)
            {
                throw new ArgumentNullException(GetString31());
            }
            if (@namespace == null)
            {
                throw new ArgumentNullException(GetString37());
            }

            // The QualifiedName's name becomes the prefix. For example, a pair of "soap" and the
            // envelope namespace with "Body" gives a soap:Body element in that namespace.
            return document.CreateElement(@namespace.GetName(), localName, @namespace.GetNamespaceUri());
        }
    }
}
