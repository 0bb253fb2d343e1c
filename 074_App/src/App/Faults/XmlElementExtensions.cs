/*
 * Element-level helpers. They swap a child by name, select or locate descendants and throw
 * InvalidOperationException when nothing is found, declare a namespace prefix, and read an
 * attribute without throwing. SelectElement and GetRequiredByTagName reuse the same StringTable
 * messages as XmlDocumentExtensions2.SelectRequiredElement.
 */
using Text;
using System;
using System.Xml;

namespace App.Faults
{
    internal static class XmlElementExtensions
    {
        /// <summary>
        /// Only the first matching child is removed, and the new element goes to the end of
        /// targetParentElement rather than the old position. sourceElement must belong to the same
        /// document.
        /// </summary>
        public static void ReplaceElement(this XmlElement targetParentElement, XmlElement sourceElement)
        {
            // The indexer matches local name and namespace URI among direct children only, and
            // ignores the prefix.
            XmlNode targetElement = targetParentElement[sourceElement.LocalName, sourceElement.NamespaceURI];
            if (targetElement != null)
            {
                targetParentElement.RemoveChild(targetElement);
            }

            // If sourceElement already has a parent, AppendChild moves it from there.
            targetParentElement.AppendChild(sourceElement);
        }

        public static XmlElement SelectElement(this XmlElement parentElement, string xpath, XmlNamespaceManager xmlNamespaceManager)
        {
            if (parentElement == null)
            {
                throw new ArgumentNullException(StringTable.GetString17());
            }

            // The xpath is evaluated relative to parentElement, so ./x looks at its children while
            // //x still searches the whole document.
            XmlNode node = parentElement.SelectSingleNode(xpath, xmlNamespaceManager);
            if (node == null)
            {
                throw new InvalidOperationException(StringTable.GetString20() + xpath + StringTable.GetString21());
            }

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

        public static void SetNamespacedAttribute(this XmlElement element, XmlNamespace xmlNamespace)
        {
            if (element == null)
            {
                throw new ArgumentNullException(StringTable.GetString17());
            }
            if (xmlNamespace == null)
            {
                throw new ArgumentNullException(StringTable.GetString23());
            }

            // Declares the prefix on the element: xmlns:Prefix="NamespaceUri".
            element.SetAttribute("xmlns:" + xmlNamespace.Prefix, xmlNamespace.NamespaceUri);
        }

        public static bool TryGetAttribute(this XmlElement element, string localName, string namespaceUri, out string value)
        {
            if (element == null)
            {
                throw new ArgumentNullException(StringTable.GetString17());
            }

            // HasAttribute is checked first because GetAttribute returns an empty string for a
            // missing attribute, which could not be told apart from an empty value.
            if (element.HasAttribute(localName, namespaceUri))
            {
                value = element.GetAttribute(localName, namespaceUri);
                return true;
            }
            
            value = null;
            return false;
        }

        public static XmlNode FindFirstByTagName(this XmlElement element, string localName, string namespaceUri)
        {
            if (element == null)
            {
                throw new ArgumentNullException(StringTable.GetString17());
            }

            // Searches all descendants, not only children, in document order, so the first hit can
            // be a nested element that appears before a shallower one.
            XmlNodeList elements = element.GetElementsByTagName(localName, namespaceUri);
            return elements.Count > 0 ? elements[0] : null;
        }

        public static XmlNode GetRequiredByTagName(this XmlElement element, string name, string namespaceUri)
        {
            if (element == null)
            {
                throw new ArgumentNullException(StringTable.GetString17());
            }

            // Differs from FindFirstByTagName only in throwing when nothing matches, and the
            // message inserts the tag name where SelectElement inserts the xpath.
            XmlNode node = element.FindFirstByTagName(name, namespaceUri);
            if (node == null)
            {
                throw new InvalidOperationException(StringTable.GetString20() + name + StringTable.GetString21());
            }
            return node;
        }
    }
}
