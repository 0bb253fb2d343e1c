/*
 * Wraps a SOAP fault message so that its node, actor, code, reason and detail flag come from a
 * framework-built MessageFault, while the raw body is kept as an XmlDocument for direct access to
 * the detail element. FromMessage buffers the message, loads the body into the document, reads an
 * optional integer attribute from the body's root element, and builds the inner fault from a
 * second copy of the buffer. Detail can then be deserialized either through the base GetDetail or
 * from the stored document.
 */
using System;
using Text;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace FaultDetails {
    internal sealed class DetailedMessageFault : MessageFault {
        private readonly XmlDocument faultDocument;
        private readonly MessageFault innerFault;
        private readonly int? detailId;
        /// <summary>
        /// Private, so instances come only from FromMessage.
        /// </summary>
        private DetailedMessageFault(XmlDocument document, MessageFault fault, int? id) {
            faultDocument = document;
            innerFault = fault;
            detailId = id;
        }

        public override String Node {
            get { return innerFault.Node; }
        }

        public override String Actor {
            get { return innerFault.Actor; }
        }

        public override FaultCode Code {
            get { return innerFault.Code; }
        }

        public override Boolean HasDetail {
            get { return innerFault.HasDetail; }
        }

        public override FaultReason Reason {
            get { return innerFault.Reason; }
        }

        public int? GetDetailId() {
            return detailId;
        }

        public static DetailedMessageFault FromMessage(Message message, int maxBufferSize) {
            if (message == null) {
                throw new ArgumentNullException(StringTable.GetString121());
            }
            // A Message can be read only once, so the buffer supplies one copy for the document
            // and another for CreateFault.
            MessageBuffer buffer = message.CreateBufferedCopy(maxBufferSize);
            XmlReader reader = buffer.CreateMessage().GetReaderAtBodyContents();
            XmlDocument document = new XmlDocument();
            document.Load(reader);
            reader = XmlDictionaryReader.CreateDictionaryReader(new XmlNodeReader(document.DocumentElement));
            // Read moves onto the root element of the loaded body so that the attribute lookup
            // applies to it.
            reader.Read();
            var hasId = reader.MoveToAttribute(StringTable.GetString122(), StringTable.GetString12());
            int? id = null;
            if (hasId) {
                // An absent attribute leaves id null; attribute text that is not an integer makes
                // ReadContentAsInt throw.
                id = reader.ReadContentAsInt();
            }
            message = buffer.CreateMessage();
            MessageFault fault = MessageFault.CreateFault(message, maxBufferSize);
            return new DetailedMessageFault(document, fault, id);
        }

        public XmlReader GetDetailReader() {
            XmlNamespaceManager namespaces = new XmlNamespaceManager(faultDocument.NameTable);
            // The namespace prefix is taken from the document's own root element and registered so
            // the XPath expression below can resolve it.
            String prefix = faultDocument.DocumentElement.GetPrefixOfNamespace(StringTable.GetString75());
            namespaces.AddNamespace(prefix, StringTable.GetString75());
            XmlElement detail = faultDocument.SelectSingleNode(prefix + StringTable.GetString123() + prefix + StringTable.GetString124(), namespaces) as XmlElement;
            if (detail == null) {
                // Thrown when the stored body has no element matching the path.
                throw new InvalidOperationException(StringTable.GetString125());
            }
            XmlNodeReader reader = new XmlNodeReader(detail);
            // Leaves the reader positioned on the detail element itself, which is where the
            // serializers below start reading.
            reader.Read();
            return reader;
        }

        public T ReadDetail<T>(XmlObjectSerializer serializer, Boolean useBase) {
            if (serializer == null) {
                throw new ArgumentNullException(StringTable.GetString126());
            }
            // useBase selects the base MessageFault.GetDetail path instead of reading the stored
            // document.
            if (useBase) {
                return GetDetail<T>(serializer);
            }
            XmlReader reader = GetDetailReader();
            return (T) serializer.ReadObject(reader);
        }

        public T ReadDetailXml<T>(Boolean useBase) {
            if (useBase) {
                return GetDetail<T>();
            }
            XmlReader reader = GetDetailReader();
            // A new XmlSerializer for T is created on every call.
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            return (T) serializer.Deserialize(reader);
        }

        protected override void OnWriteDetailContents(XmlDictionaryWriter writer) {
            using (XmlReader reader = innerFault.GetReaderAtDetailContents()) {
                // Copies the inner fault's detail nodes until an end element or end of input; each
                // WriteNode call advances the reader past the node it copied.
                while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement) {
                    writer.WriteNode(reader, false);
                }
            }
        }
    }
}
