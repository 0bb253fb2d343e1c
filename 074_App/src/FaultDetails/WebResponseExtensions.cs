/*
 * Wraps a WebResponse body stream in an XmlReader and builds a WCF Message of the given version
 * from it. maxQuotas is passed as the header size limit.
 */
using System;
using System.IO;
using System.Net;
using System.ServiceModel.Channels;
using System.Xml;
using static Text.StringTable;

namespace FaultDetails
{
    internal static class WebResponseExtensions
    {
        public static Message CreateMessage(this WebResponse response, MessageVersion messageVersion, int maxQuotas)
        {
            if (response == null)
            {
                throw new ArgumentNullException(GetString30());
            }

            return Message.CreateMessage(XmlReader.Create(response.GetResponseStream()), maxQuotas, messageVersion);
        }
    }
}
