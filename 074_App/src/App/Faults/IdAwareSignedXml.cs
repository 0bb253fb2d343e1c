namespace App.Faults
{
    using System.Xml;
    using System.Security.Cryptography.Xml;
    using global::Text;

    /// <summary>
    /// <see cref="SignedXml"/> customizations.
    /// </summary>
    internal sealed class IdAwareSignedXml : SignedXml
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IdAwareSignedXml"/> class.
        /// </summary>
        public IdAwareSignedXml()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IdAwareSignedXml"/> class.
        /// </summary>
        /// <param name="element"><see cref="XmlElement"/> element.</param>
        public IdAwareSignedXml(XmlElement element)
            : base(element)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IdAwareSignedXml"/> class.
        /// </summary>
        /// <param name="document"><see cref="XmlDocument"/> document.</param>
        public IdAwareSignedXml(XmlDocument document)
            : base(document)
        {
        }

        #endregion

        /// <inheritdoc /> 
        public override XmlElement GetIdElement(XmlDocument xmlDocument, string id)
        {
            // The base lookup covers the standard Id attributes. The wsse-namespaced search below
            // runs only when that finds nothing.
            XmlElement elem = base.GetIdElement(xmlDocument, id);
            if (elem != null)
            {
                return elem;
            }

            // The id is spliced into an XPath string literal, so any quote would end the literal
            // early. Such ids are refused with null.
            if (id != null && (id.IndexOf('"') >= 0 || id.IndexOf('\'') >= 0))
            {
                return null;
            }

            // The XPath below uses the wsse prefix, which resolves only if it is registered on
            // this manager.
            XmlNamespaceManager nsManager = new XmlNamespaceManager(xmlDocument.NameTable);
            XmlNamespaceManagerExtensions.RegisterNamespace(nsManager, SecurityConstants.WsseNamespace);

            // Null is returned both when nothing matches and when the match is not an element.
            return xmlDocument.SelectSingleNode(StringTable.GetString38() + SecurityConstants.WsseNamespace.Prefix + StringTable.GetString39() + id + StringTable.GetString40(), nsManager) as XmlElement;
        }
    }
}
