/*
 * Collects the SOAP 1.2 envelope namespace, prefix and element names, the SOAPAction header name,
 * the content types, the POST method and an 8192-byte buffer size. The two QualifiedName pairs are
 * read from the string table when the type is initialized.
 */
using static Text.StringTable;

namespace FaultDetails
{
    internal static class SoapConstants
    {
        public const string SoapEnvelopeNamespace = "http://www.w3.org/2003/05/soap-envelope";
        public const string SoapPrefix = "soap";
        public const string EnvelopeName = "Envelope";

        public static readonly QualifiedName DefaultEnvelopeName = new QualifiedName(GetString39(), GetString40());
        public static readonly QualifiedName AlternateEnvelopeName = new QualifiedName(GetString41(), GetString42());

        public const string HeaderName = "Header";
        public const string BodyName = "Body";

        public const string SoapActionHeader = "SOAPAction";

        public const string SoapContentType = "application/soap+xml;charset=\"utf-8\"";
        public const string XmlContentType = "text/xml";

        public const string PostMethod = "POST";

        internal const int BufferSize = 0x2000; // 8192
    }
}
