/*
 * Response-side message that adds nothing beyond passing the parsed document to GarleLiaMessage.
 */
using System.Xml;

namespace WellaLioClient
{
    public sealed class GarleLiaResponseMessage : GarleLiaMessage
    {
        public GarleLiaResponseMessage(XmlDocument document)
          : base(document)
        {
        }
    }
}
