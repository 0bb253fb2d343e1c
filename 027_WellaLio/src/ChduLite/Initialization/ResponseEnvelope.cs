/*
 * Wraps a received SOAP XML document for reading. FromXml parses a string with
 * XmlDocument.LoadXml, which throws XmlException on malformed input.
 */
using Assertions;
using System.Xml;

namespace ChduLite.Initialization
{
    internal sealed class ResponseEnvelope : SoapEnvelopeReader
    {
        public ResponseEnvelope(XmlDocument xmlPayload) : base(xmlPayload) { }

        internal static ResponseEnvelope FromXml(string value)
        {
            XmlDocument xmlPayload = new XmlDocument();
            xmlPayload.LoadXml(value);

            return new ResponseEnvelope(xmlPayload);
        }
    }
}
