/*
 * Registers an XmlNamespace's prefix and URI with an XmlNamespaceManager. XPath expressions, such
 * as those passed to SelectRequiredElement or SelectElement, can then use that prefix.
 */
using Text;
using System;
using System.Xml;

namespace App.Faults
{
    internal static class XmlNamespaceManagerExtensions
    {
        public static void RegisterNamespace(this XmlNamespaceManager xmlnsManager, XmlNamespace xmlNamespace)
        {
            if (xmlnsManager == null)
            {
                throw new ArgumentNullException(StringTable.GetString17());
            }
            if (xmlNamespace == null)
            {
                throw new ArgumentNullException(StringTable.GetString23());
            }

            xmlnsManager.AddNamespace(xmlNamespace.Prefix, xmlNamespace.NamespaceUri);
        }
    }
}
