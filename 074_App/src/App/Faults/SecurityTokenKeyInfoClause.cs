namespace App.Faults
{
    using System;
    using System.Xml;
    using System.Security.Cryptography.Xml;
    using global::Text;

    /// <summary>
    /// <see cref="KeyInfoClause"/> for binary security token reference 
    /// </summary>
    internal sealed class SecurityTokenKeyInfoClause : KeyInfoClause
    {
        #region Fields

        /// <summary>
        /// Value type.
        /// </summary>
        private string valueType;

        /// <summary>
        /// XML Document.
        /// </summary>
        private readonly XmlDocument xmlDocument;

        /// <summary>
        /// x509Data object.
        /// </summary>
        private readonly KeyInfoX509Data x509Data = new KeyInfoX509Data();

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="SecurityTokenKeyInfoClause"/> class.
        /// </summary>
        /// <param name="valueType">Value type.</param>
        /// <param name="xmlDocument">XML Document.</param>
        /// <exception cref="ArgumentNullException">Thrown in case <paramref name="valueType"/> or <paramref name="xmlDocument"/> is null.</exception>
        public SecurityTokenKeyInfoClause(string valueType, XmlDocument xmlDocument)
        {
            // Both are required: GetXml writes this value into the reference and builds its
            // elements in this document.
            this.valueType = valueType ?? throw new ArgumentNullException(nameof(valueType));
            this.xmlDocument = xmlDocument ?? throw new ArgumentNullException(nameof(xmlDocument));
        }

        #region Methods

        /// <inheritdoc/>
        public override XmlElement GetXml()
        {
            // The elements are created in the constructor's document, so they can be appended
            // there without importing.
            var keyInfoElement = XmlDocumentExtensions2.CreateNamespacedElement(this.xmlDocument, SecurityConstants.WsuNamespace, StringTable.GetString31());
            var secTokenRef = XmlDocumentExtensions2.CreateNamespacedElement(this.xmlDocument, SecurityConstants.WsuNamespace, StringTable.GetString32());
            // The stored value follows the same fixed prefix that CreateKeyInfo uses. In
            // SignDocument it is the certificate reference id, which must equal the token's id.
            secTokenRef.SetAttribute(StringTable.GetString33(), StringTable.GetString34() + this.valueType);
            secTokenRef.SetAttribute(StringTable.GetString35(), StringTable.GetString36());
            keyInfoElement.AppendChild(secTokenRef);
            return keyInfoElement;
        }

        /// <summary>
        /// Gets the X509 data.
        /// </summary>
        public KeyInfoX509Data X509Data
        {
            // The X509 data is kept on this object only; GetXml never emits it.
            get { return this.x509Data; }
        }

        /// <inheritdoc/>
        public override void LoadXml(XmlElement element)
        {
            // Only this one attribute is read back, and it replaces the constructor value. A
            // missing attribute gives an empty string.
            this.valueType = element.GetAttribute(StringTable.GetString37(), SecurityConstants.WsseNamespace.NamespaceUri);
        }

        #endregion
    }
}
