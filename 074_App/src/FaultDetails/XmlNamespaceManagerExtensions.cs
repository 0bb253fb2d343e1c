/*
 * Registers a QualifiedName with an XmlNamespaceManager, using its name as the prefix and its URI
 * as the namespace. XPath queries run through that manager, such as SelectRequiredElement, can
 * then use the prefix.
 */
using System;
using System.Xml;
using JetBrains.Annotations;
using static Text.StringTable;

namespace FaultDetails
{
    internal static class XmlNamespaceManagerExtensions
    {
        /// <exception cref="ArgumentNullException"><paramref name="namespaceManager"/> is <c>null</c>.-or-<paramref name="namespace"/> is <c>null</c>.</exception>
        public static void AddQualifiedNamespace([NotNull] this XmlNamespaceManager namespaceManager, [NotNull] QualifiedName @namespace)
        {
            if (namespaceManager == null)
            {
                throw new ArgumentNullException(GetString31());
            }
            if (@namespace == null)
            {
                throw new ArgumentNullException(GetString37());
            }
            namespaceManager.AddNamespace(@namespace.GetName(), @namespace.GetNamespaceUri());
        }
    }
}
