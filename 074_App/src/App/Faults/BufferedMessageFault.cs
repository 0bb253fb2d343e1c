/*
 * Wraps a fault read from a buffered message and keeps a parsed copy of the message body so its
 * detail can be deserialized repeatedly. FromBuffer makes two messages from the buffer. One is
 * loaded into an XmlDocument, and an optional integer attribute is read from its root. The other
 * builds the underlying fault through CreateFault. Node, Actor, Code, HasDetail and Reason forward
 * to that fault, and OnWriteDetailContents copies its detail. The ReadDetail methods either defer
 * to the base GetDetail or deserialize from the element that GetBodyReader finds in the stored
 * document.
 */
using System;
using System.Xml;
using System.ServiceModel.Channels;
using System.Runtime.Serialization;
using Text;

namespace App.Faults
{
    sealed class BufferedMessageFault : MessageFault
    {
        /// <summary>
        /// Body loaded once in FromBuffer and reused by every GetBodyReader call.
        /// </summary>
        readonly XmlDocument document;
        readonly MessageFault fault;
        /// <summary>
        /// Null when the root element lacks the attribute.
        /// </summary>
        readonly int? index;

        BufferedMessageFault(XmlDocument document, MessageFault fault, int? index)
        {
            this.document = document;
            this.fault = fault;
            this.index = index;
        }

        public override string Node { get { return fault.Node; } }
        public override string Actor { get { return fault.Actor; } }
        public override System.ServiceModel.FaultCode Code { get { return fault.Code; } }
        public override bool HasDetail { get { return fault.HasDetail; } }
        public override System.ServiceModel.FaultReason Reason { get { return fault.Reason; } }

        public int? Index
        {
            get { return index; }
        }

        public static BufferedMessageFault FromBuffer(MessageBuffer buffer)
        {
            if (buffer == null) throw new ArgumentNullException(StringTable.GetString104());
            // A message can be read only once, so a fresh message is created from the buffer later
            // for CreateFault.
            var reader = buffer.CreateMessage().GetReaderAtBodyContents();
            XmlDocument document = new XmlDocument();
            // Without a resolver, the load does not fetch external resources referenced by the
            // body.
            document.XmlResolver = null;
            document.Load(reader);
            using (var nodeReader = new XmlNodeReader(document.DocumentElement))
            using (var dictionaryReader = XmlDictionaryReader.CreateDictionaryReader(nodeReader))
            {
                reader = dictionaryReader;
                // Moves onto the root element so MoveToAttribute inspects its attributes.
                reader.Read();
                var hasIndex = reader.MoveToAttribute(StringTable.GetString105(), StringTable.GetString5());
                int? index = default(int?);
                // Throws if the attribute text is not an integer.
                if (hasIndex) index = reader.ReadContentAsInt();
                // The buffer size becomes the size limit for reading the fault.
                var fault = CreateFault(buffer.CreateMessage(), buffer.BufferSize);
                return new BufferedMessageFault(document, fault, index);
            }
        }

        public XmlReader GetBodyReader()
        {
            XmlNamespaceManager namespaces = new XmlNamespaceManager(document.NameTable);
            var prefix = document.DocumentElement.GetPrefixOfNamespace(StringTable.GetString60());
            namespaces.AddNamespace(prefix, StringTable.GetString60());
            // Throws below if no element matches this path.
            var element = document.SelectSingleNode(prefix + StringTable.GetString106() + prefix + StringTable.GetString107(), namespaces) as XmlElement;
            if (element == null) throw new InvalidOperationException(StringTable.GetString108());
            XmlNodeReader reader = new XmlNodeReader(element);
            // Positions the reader on the element so deserialization starts there.
            reader.Read();
            return reader;
        }

        public T0 ReadDetail<T0>(XmlObjectSerializer serializer, bool useBase)
        {
            if (serializer == null) throw new ArgumentNullException(StringTable.GetString109());
            if (useBase) return base.GetDetail<T0>(serializer);
            using (var reader = GetBodyReader()) return (T0)serializer.ReadObject(reader);
        }

        public T0 ReadDetailXml<T0>(bool useBase)
        {
            if (useBase) return base.GetDetail<T0>();
            using (var reader = GetBodyReader())
            {
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(T0));
                return (T0)serializer.Deserialize(reader);
            }
        }

        protected override void OnWriteDetailContents(XmlDictionaryWriter writer)
        {
            using (var reader = fault.GetReaderAtDetailContents())
            {
                // WriteNode advances the reader past each node it copies, so the loop stops at the
                // detail's closing tag or at end of input.
                while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
                    writer.WriteNode(reader, false);
            }
        }
    }
}
