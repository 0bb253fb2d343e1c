/*
 * Builds SOAP traffic from XmlDocuments. WrapInEnvelope places a copy of a document's root inside
 * a new envelope document. CreatePostRequest then writes a document's root element into an HTTP
 * POST request whose content type, accept value and method come from Namespaces.
 */
namespace Assertions;

using System;
using System.Xml;
using Headers;

internal static class XmlRequests
{
    public static XmlDocument WrapInEnvelope(XmlDocument document)
    {
        if (document is null)
        {
            throw new ArgumentNullException(nameof(document));
        }

        var xmlDocument = new XmlDocument();
        // The declaration is copied into the empty document first, so it comes before the envelope
        // appended later.
        XmlDocumentExtensions.CopyXmlDeclaration(xmlDocument, document);

        var envelope = xmlDocument.CreateElement(
            Namespaces.SoapEnvelopePrefix, Namespaces.SoapEnvelopeName, Namespaces.SoapEnvelope);

        // Declaring the xsi and xsd namespaces on the envelope lets nested content use those
        // prefixes.
        XmlElementExtensions.SetNamespaceAttribute(envelope, Namespaces.Xsi);
        XmlElementExtensions.SetNamespaceAttribute(envelope, Namespaces.Xsd);

        var body = xmlDocument.CreateElement(
            Namespaces.SoapEnvelopePrefix, Namespaces.BodyName, Namespaces.SoapEnvelope);
        envelope.AppendChild(body);

        var newElem = xmlDocument.CreateElement(
            Namespaces.SoapEnvelopePrefix, Namespaces.EnvelopeContentName, Namespaces.SoapEnvelope);
        // Assigning the root's OuterXml reparses it into this document, so the source document is
        // left unchanged.
        newElem.InnerXml = document.DocumentElement.OuterXml;
        envelope.AppendChild(newElem);

        _ = xmlDocument.AppendChild(envelope);

        return xmlDocument;
    }

    internal static HttpRequest CreatePostRequest(System.Uri url, XmlDocument message, string soapActionHeader = null)
    {
        if (message == null)
        {
            throw new ArgumentNullException(nameof(message));
        }

        var request = new HttpRequestFactory().Create(url);

        // An empty or null SOAP action adds no SOAPAction header.
        if (!string.IsNullOrEmpty(soapActionHeader))
        {
            request.Headers.Add(Namespaces.SoapAction, soapActionHeader);
        }

        request.ContentType = Namespaces.ContentType;
        request.Accept = Namespaces.Accept;
        request.Method = Namespaces.Method;

        // The nested using blocks dispose the writer before the stream, so the XML is flushed into
        // the request body before the request is returned.
        using (System.IO.Stream requestStream = request.GetRequestStream())
        {
            using (XmlWriter writer = XmlWriter.Create(requestStream))
            {
                // Only the root element is written, not the source document's own declaration
                // node.
                message.DocumentElement.WriteTo(writer);
            }
        }

        return request;
    }
}
