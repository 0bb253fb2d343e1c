/*
 * Holds the shared SOAP 1.2 names, content types and buffer size, and XmlNamespace, an immutable
 * prefix-and-URI pair. The XML extension methods use XmlNamespace to create prefixed elements,
 * declare prefixes and register namespaces for XPath.
 */
using Text;

namespace App.Faults
{
    internal static class SoapConstants
    {
        public const string Soap12EnvelopeNamespace = "http://www.w3.org/2003/05/soap-envelope";
        public const string SoapPrefix = "soap";
        public const string EnvelopeElementName = "Envelope";
        public const string HeaderElementName = "Header";
        public const string BodyElementName = "Body";
        public const string SoapActionHeaderName = "SOAPAction";
        public const string SoapContentType = "application/soap+xml;charset=\"utf-8\"";
        public const string XmlContentType = "text/xml";
        public const string PostMethod = "POST";

        internal const int BufferSize = 8192;

        /// <summary>
        /// Both namespaces are built from StringTable entries, prefix first, when the class is
        /// first initialized.
        /// </summary>
        public static readonly XmlNamespace PrimaryXmlNamespace = new XmlNamespace(StringTable.GetString25(), StringTable.GetString26());
        public static readonly XmlNamespace SecondaryXmlNamespace = new XmlNamespace(StringTable.GetString27(), StringTable.GetString28());
    }

    /// <summary>
    /// Neither part is checked for null or empty, and both go straight to XmlDocument and
    /// XmlNamespaceManager calls.
    /// </summary>
    internal sealed class XmlNamespace
    {
        private readonly string _prefix;
        private readonly string _namespaceUri;

        public XmlNamespace(string prefix, string namespaceUri)
        {
            _prefix = prefix;
            _namespaceUri = namespaceUri;
        }

        public string Prefix => _prefix;
        public string NamespaceUri => _namespaceUri;
    }
}
