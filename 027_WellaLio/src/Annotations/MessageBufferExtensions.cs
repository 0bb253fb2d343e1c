/*
 * Turns a buffered message into an XmlDocument by writing it to memory and loading it back.
 */
using System.ServiceModel.Channels;
using System.Xml;

namespace Annotations;

internal static class MessageBufferExtensions
{
    internal static XmlDocument ToXmlDocument(this MessageBuffer self)
    {
        using MemoryStream memoryStream = new();

        self.WriteMessage(memoryStream);

        // Writing leaves the position at the end, and Load reads from the current position.
        memoryStream.Position = 0;

        XmlDocument document = new();

        document.Load(memoryStream);

        return document;
    }
}
