/*
 * Extension helpers over XmlElement for finding children, replacing a child, and reading or
 * setting attributes. SelectFirstElement returns null when nothing matches. The two required forms
 * throw InvalidOperationException instead, and SelectRequiredNode builds on SelectFirstElement.
 */
using System;
using System.Xml;
using JetBrains.Annotations;
using static Text.StringTable;

namespace FaultDetails
{
    internal static class XmlElementExtensions
    {
        /// <summary>
        /// Removes only the first matching child and appends the new element last, so position
        /// changes and further duplicates stay.
        /// </summary>
        public static void ReplaceChild([NotNull] this XmlElement element, [NotNull] XmlElement childElement)
        {
            // The two-key indexer looks only at direct children. It gives the first child element
            // with that local name and namespace, or null.
            var existingElement = element[childElement.LocalName, childElement.NamespaceURI];
            if (existingElement != null)
            {
                element.RemoveChild(existingElement);
            }
            // When no match exists, nothing is removed and the call just appends.
            element.AppendChild(childElement);
        }

        public static XmlElement SelectRequiredElement([NotNull] this XmlElement element, [NotNull] string xpath, [NotNull] XmlNamespaceManager namespaceManager)
        {
            if (element == null)
            {
                throw new ArgumentNullException(GetString31());
            }

            // The XPath is evaluated relative to this element. A path starting with a slash
            // searches from the document root instead.
            var node = element.SelectSingleNode(xpath, namespaceManager);
            if (node == null)
            {
                throw new InvalidOperationException(GetString34() + xpath + GetString35());
            }

            // A match that is not an element, such as an attribute or text node, throws rather
            // than being returned.
            var child = node as XmlElement;
            if (child != null)
            {
                return child;
            }
            else
            {
                throw new InvalidOperationException(GetString36());
            }
        }

        public static void SetQualifiedAttribute([NotNull] this XmlElement element, [NotNull] QualifiedName @namespace)
        {
            if (element == null)
            {
                throw new ArgumentNullException(GetString31());
            }
            if (@namespace == null)
            {
                throw new ArgumentNullException(GetString37());
            }
            // The pair's name becomes the attribute name and its URI the value. For example,
            // ("xmlns:soap", uri) yields xmlns:soap="uri" on the element.
            element.SetAttribute(@namespace.GetName(), @namespace.GetNamespaceUri());
        }

        public static bool TryGetAttribute([NotNull] this XmlElement element, string attributeName, string namespaceUri, out string attributeValue)
        {
            if (element == null)
            {
                throw new ArgumentNullException(GetString31());
            }

            // GetAttribute gives an empty string for a missing attribute. Checking HasAttribute
            // first tells absent apart from present but empty.
            if (element.HasAttribute(attributeName, namespaceUri))
            {
                attributeValue = element.GetAttribute(attributeName, namespaceUri);
                return true;
            }
            else
            {
                attributeValue = null;
                return false;
            }
        }

        public static XmlNode SelectFirstElement([NotNull] this XmlElement element, string localName, string namespaceUri)
        {
            if (element == null)
            {
                throw new ArgumentNullException(GetString31());
            }

            // The search covers all descendants, not only direct children, and "*" matches any
            // name or namespace. Index 0 is therefore the first match in document order.
            var elements = element.GetElementsByTagName(localName, namespaceUri);
            if (elements.Count > 0)
            {
                return elements[0];
            }
            else
            {
                return null;
            }
        }

        /// <exception cref="ArgumentNullException"><paramref name="element"/> is <c>null</c>.</exception>
        public static XmlNode SelectRequiredNode([NotNull] this XmlElement element, string localName, string namespaceUri)
        {
            if (element == null)
            {
                throw new ArgumentNullException(GetString31());
            }

            var node = element.SelectFirstElement(localName, namespaceUri);
            if (node == null)
            {
                // The message is built around the local name, since no XPath is involved here.
                throw new InvalidOperationException(GetString34() + localName + GetString35());
            }
            return node;
        }
    }
}
