namespace App.Faults
{
    using global::Text;

    /// <summary>
    /// Constants.
    /// </summary>
    internal static class SecurityConstants
    {
        /// <summary>
        /// Security.
        /// </summary>
        public const string SecurityElementName = "Security";

        /// <summary>
        /// Token NC.
        /// </summary>
        public const string BinarySecurityTokenElementName = "BinarySecurityToken";

        /// <summary>
        /// Token reference NC.
        /// </summary>
        public const string SecurityTokenReferenceElementName = "SecurityTokenReference";

        /// <summary>
        /// Reference NC.
        /// </summary>
        public const string ReferenceElementName = "Reference";

        /// <summary>
        /// Signature element.
        /// </summary>
        public const string SignatureElementName = "Signature";

        /// <summary>
        /// Encoding type for data of wsse element.
        /// </summary>
        public const string EncodingTypeAttributeName = "EncodingType";

        /// <summary>
        /// Type of wsse element.
        /// </summary>
        public const string ValueTypeAttributeName = "ValueType";

        /// <summary>
        /// X.509 token.
        /// </summary>
        public const string X509TokenProfileUri = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-x509-token-profile-1.0#X509v3";

        /// <summary>
        /// Base64 encoding.
        /// </summary>
        public const string Base64BinaryEncodingUri = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-soap-message-security-1.0#Base64Binary";

        /// <summary>
        /// Wsse namespace.
        /// </summary>
        public static readonly XmlNamespace WsseNamespace = new XmlNamespace(StringTable.GetString41(), StringTable.GetString42());

        /// <summary>
        /// Wsu namespace.
        /// </summary>
        public static readonly XmlNamespace WsuNamespace = new XmlNamespace(StringTable.GetString43(), StringTable.GetString44());

        /// <summary>
        /// Xenc namespace.
        /// </summary>
        public static readonly XmlNamespace XencNamespace = new XmlNamespace(StringTable.GetString45(), StringTable.GetString46());
    }
}
