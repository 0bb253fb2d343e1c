/*
 * Registers a namespace definition's prefix and URI with an XmlNamespaceManager so that XPath
 * queries can use that prefix; both arguments must be non-null.
 */
using static Messages.Strings;

namespace Assertions
{
	static class NamespaceManagerExtensions
	{
        public static void AddPrefixNamespace(this System.Xml.XmlNamespaceManager namespaceManager, XmlNamespaceDefinition namespaceDefinition)
        {
            if (namespaceManager == null)
                throw new ArgumentNullException(Y());
            if (namespaceDefinition == null)
                throw new ArgumentNullException(CB());

            namespaceManager.AddNamespace(namespaceDefinition.Prefix, namespaceDefinition.URI);
        }
    }
}
