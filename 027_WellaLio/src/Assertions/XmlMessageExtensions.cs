/*
 * Turns an HTTP response body into either a WCF Message or a loaded XmlDocument.
 */
using System.ServiceModel.Channels;
using System.Xml;
using static Messages.Strings;

namespace Assertions
{
	static class XmlMessageExtensions
	{
        public static Message ToMessage(this HttpResponse response, MessageVersion version, int maxSizeOfHeaders)
        {   
            if (response == null)
                throw new ArgumentNullException(bo());

            Stream stream = response.GetResponseStream();
            // CloseInput makes closing the reader also close the response stream; the stream stays
            // open here for the message to read later.
            XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { CloseInput = true });

            return Message.CreateMessage(reader, maxSizeOfHeaders, version);
        }

        internal static XmlDocument ToXmlDocument(this HttpResponse response)
        {   
            if (response == null)
                throw new ArgumentNullException(bY());

            using Stream stream = response.GetResponseStream();

            XmlDocument doc = new XmlDocument();
            // A null resolver keeps loading from fetching external DTDs or entities; the response
            // stream is disposed when the method ends.
            doc.XmlResolver = null;
            doc.Load(stream);
            return doc;
        }
       
    }
}
