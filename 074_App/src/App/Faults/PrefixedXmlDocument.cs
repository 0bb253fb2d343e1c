/*
 * Fills in missing element prefixes from the element's namespace URI as elements are created or
 * loaded. A fixed list of local names is exempt and keeps no prefix. ApplyPrefix rewrites the
 * prefixes of an existing subtree. Both paths compare namespace URIs against the same StringTable
 * entries.
 */
namespace App.Faults
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Security.Cryptography.X509Certificates;
    using System.Security.Cryptography.Xml;
    using global::Text;

    /// <summary>
    /// <see cref="XmlDocument"/> wrapper with customizations.
    /// </summary>
    internal sealed class PrefixedXmlDocument : XmlDocument
    {
        /// <summary>
        /// Prefix of the XML digital signature namespace.
        /// </summary>
        public const string DsPrefix = "ds";

        #region Methods

        /// <inheritdoc/>
        public override XmlElement CreateElement(string prefix, string localName, string namespaceURI)
        {
            // A prefix the caller supplies is always kept; only an empty or null one is replaced.
            if (String.IsNullOrEmpty(prefix))
            {
                if (!new List<string> { StringTable.GetString50(), StringTable.GetString51(), StringTable.GetString52(), StringTable.GetString53(), StringTable.GetString32(), StringTable.GetString54(), StringTable.GetString55(), StringTable.GetString52(), StringTable.GetString56(), StringTable.GetString57() }.Contains(localName))
                {
                    // When the namespace matches neither known URI, this returns an empty string,
                    // so the element still gets no prefix.
                    prefix = GetPrefixForNamespace(namespaceURI);
                }
            }

            return base.CreateElement(prefix, localName, namespaceURI);
        }

        /// <summary>
        /// Sets the node prefixes.
        /// </summary>
        /// <param name="nodePrefix">The node prefix.</param>
        /// <param name="node">The node.</param>
        /// <returns>The <see cref="XmlNode"/> node.</returns>
        public static XmlNode ApplyPrefix(string nodePrefix, XmlNode node)
        {
            // Children are rewritten before their parent, so the whole subtree is covered
            // depth-first.
            foreach (XmlNode childNode in node.ChildNodes)
            {
                ApplyPrefix(nodePrefix, childNode);
            }

            // Nodes in this namespace always get its fixed prefix, replacing any existing one.
            if (node.NamespaceURI == StringTable.GetString58())
            {
                node.Prefix = StringTable.GetString59();
            }
            else if (node.NamespaceURI == StringTable.GetString46() || string.IsNullOrEmpty(node.Prefix))
            {
                // Nodes in the second namespace, or with no prefix, take nodePrefix; any other
                // existing prefix is left unchanged.
                node.Prefix = nodePrefix;
            }

            return node;
        }

        /// <summary>
        /// Gets the prefix from namespace.
        /// </summary>
        /// <param name="ns">The namespace.</param>
        /// <returns>The prefix from namespace.</returns>
        public static string GetPrefixForNamespace(string ns)
        {
            if (ns == StringTable.GetString58())
            {
                return StringTable.GetString59();
            }

            if (ns == StringTable.GetString46())
            {
                return StringTable.GetString45();
            }

            // An empty result means "no prefix" to CreateElement.
            return string.Empty;
        }
        #endregion
    }
}
