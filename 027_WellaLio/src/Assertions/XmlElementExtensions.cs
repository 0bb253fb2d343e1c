using System.Xml;
using static Messages.Strings;

namespace Assertions
{
	/// <summary>
	/// Extension helpers over XmlElement; five of the six throw ArgumentNullException for a null
	/// element, and the Select/Require ones throw InvalidOperationException when the node is
	/// absent.
	/// </summary>
	static class XmlElementExtensions
	{
        public static void ReplaceChild(this XmlElement parent, XmlElement child)
        {
            // The indexer finds only the first child element matching the new child's local name
            // and namespace, so only that one is removed; other same-named siblings stay.
            XmlNode existing = parent[child.LocalName, child.NamespaceURI];
            if (existing != null)
                parent.RemoveChild(existing);

            // The new child always goes last, so a replacement does not keep the old element's
            // position.
            parent.AppendChild(child);
        }

        public static XmlElement SelectRequiredElement(this XmlElement element, string xpath, XmlNamespaceManager namespaceManager)
        {   
            if (element == null)
                throw new ArgumentNullException(Y());

            // Returns the first match in document order; namespaceManager must resolve any
            // prefixes used in xpath.
            XmlNode node = element.SelectSingleNode(xpath, namespaceManager);
            if (node == null)
                throw new InvalidOperationException(bz() + xpath + CA());

            // A match that is not an element, such as an attribute or text node, throws here
            // instead of returning null.
            return node as XmlElement ?? throw new InvalidOperationException(Ca());
        }

        public static void SetNamespaceAttribute(this XmlElement element, XmlNamespaceDefinition namespaceDefinition)
        {
            if (element == null)
                throw new ArgumentNullException(Y());
            if (namespaceDefinition == null)
                throw new ArgumentNullException(CB());

            // For example, prefix "a" writes an attribute named xmlns:a whose value is the URI.
            element.SetAttribute("xmlns:" + namespaceDefinition.Prefix, namespaceDefinition.URI);
        }

        public static bool TryGetAttribute(this XmlElement element, string localName, string namespaceUri, out string value)
        {   
            if (element == null)
                throw new ArgumentNullException(Y());

            // GetAttribute returns an empty string when the attribute is missing, so this check is
            // what separates missing from present-but-empty.
            if (element.HasAttribute(localName, namespaceUri))
            {   
                value = element.GetAttribute(localName, namespaceUri);
                return true;
            }
             
            value = null;
            return false;
        }   

        public static XmlNode GetFirstElementByName(this XmlElement element, string localName, string namespaceUri)
        {   
            if (element == null)
                throw new ArgumentNullException(Y());

            // This searches all descendants in document order, not only direct children.
            XmlNodeList nodes = element.GetElementsByTagName(localName, namespaceUri);
            return nodes.Count > 0
                ? nodes[0]
                : null;
        }

        public static XmlNode RequireFirstElementByName(this XmlElement element, string localName, string namespaceUri)
        {   
            if (element == null)
                throw new ArgumentNullException(Y());

            XmlNode node = GetFirstElementByName(element, localName, namespaceUri);
            // The message has the same form as in SelectRequiredElement, with the local name in
            // place of the XPath.
            return node ?? throw new InvalidOperationException(bz() + localName + CA());
        }
    }
}
