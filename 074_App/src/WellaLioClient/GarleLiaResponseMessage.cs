using System.Xml;

namespace WellaLioClient
{
    /// <summary>
    /// Wraps an answer document; GarleLiaRequestMessage validates the document before constructing
    /// one.
    /// </summary>
    public sealed class GarleLiaResponseMessage : GarleLiaMessage
    {
        public GarleLiaResponseMessage(XmlDocument document) : base(document)
        {
        }
    }
}
