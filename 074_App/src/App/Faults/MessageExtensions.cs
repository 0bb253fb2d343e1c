/*
 * Turns an IWebResponse body into one of two things: a WCF Message that keeps the stream open and
 * reads it later, or an XmlDocument that is fully loaded before the stream closes.
 */
using Text;
using System;
using System.IO;
using System.ServiceModel.Channels;
using System.Xml;

namespace App.Faults
{
    internal static class MessageExtensions
    {
        public static Message ReadMessage(this IWebResponse webResponse, MessageVersion messageVersion, int bufferSize)
        {
            if (webResponse == null)
            {
                throw new ArgumentNullException(StringTable.GetString15());
            }

            // The message reads its body from the reader later, so the reader stays open; closing
            // it closes the stream.
            Stream readStream = webResponse.GetResponseStream();
            XmlReader xmlReader = XmlReader.Create(readStream, new XmlReaderSettings { CloseInput = true });
            // The int argument is the largest header size that CreateMessage will buffer, not a
            // stream buffer size.
            return Message.CreateMessage(xmlReader, bufferSize, messageVersion);
        }

        internal static XmlDocument ReadXmlDocument(this IWebResponse webResponse)
        {
            if (webResponse == null)
            {
                throw new ArgumentNullException(StringTable.GetString16());
            }

            using (Stream readStream = webResponse.GetResponseStream())
            {
                XmlDocument responseDocument = new XmlDocument();
                // A null resolver keeps Load from fetching DTDs or other external resources that
                // the response names.
                responseDocument.XmlResolver = null;
                // Load reads the whole stream before the using block disposes it, so the returned
                // document needs no open stream.
                responseDocument.Load(readStream);
                return responseDocument;
            }
        }
    }
}
