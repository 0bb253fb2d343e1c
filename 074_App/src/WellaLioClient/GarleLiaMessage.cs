/*
 * Wraps an XML document as a buffered WCF SOAP message so it can be read many times. The
 * constructor keeps the document, builds one MessageBuffer from it with a message version shared
 * by all instances, and then creates a Message from that buffer to answer the version, action,
 * empty and fault queries. Each body read works on a new copy from the buffer, and a fault body is
 * parsed once, on first use, and then cached. Dispose closes the message and then the buffer.
 */
using App.Faults;
using WellaLioClient.Exceptions;
using System;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel.Channels;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace WellaLioClient
{
	[SuppressMessage("Style", "IDE1006:Styly pojmenování", Justification = "WCF Usage Recongnized", Scope = "module")]
	[SuppressMessage("Maintainability", "CA1062:Zkontrolovat argumenty pro veřejné metody", Justification = "WCF Usage Recongnized", Scope = "module")]
	public class GarleLiaMessage : IDisposable
	{
		/// <summary>
		/// The fault is parsed from the buffer on the first GetBody call and then cached; the
		/// default Lazy mode runs GetReply at most once even under concurrent access.
		/// </summary>
		private readonly Lazy<BufferedMessageFault?> replyHolder;
		private readonly XmlDocument xmlDocument;

		protected const int MaxFaultSize = 65536;
		protected const int MaxBufferSize = 2147483647;
		protected const int MaxSizeOfHeaders = 16384;

		/// <summary>
		/// Resolved once for the type and used by every instance to build its buffer.
		/// </summary>
		private static readonly MessageVersion version = SoapVersionProvider.GetMessageVersion();

		private readonly Message message;
		private readonly MessageBuffer messageBuffer;

		public MessageVersion MessageVersion => message.Version;
		public string? Action => message.Headers.Action;
		public bool IsEmpty => message.IsEmpty;
		public bool IsFault => message.IsFault;

		internal GarleLiaMessage()
			: this(new XmlDocument())
		{
		}

		protected GarleLiaMessage(XmlDocument xmlDocument)
		{
			this.xmlDocument = xmlDocument ?? throw new ArgumentNullException(nameof(xmlDocument));
			replyHolder = new Lazy<BufferedMessageFault?>(GetReply);
			// The buffer must be built before the next line, because GetBuffer only returns this
			// field.
			messageBuffer = CreateMessageBuffer(xmlDocument, version, MaxBufferSize);
			message = GetBuffer().CreateMessage();
		}

		/// <summary>
		/// A Message can be read only once, so each call makes a new one from the same buffer, and
		/// the caller must dispose it.
		/// </summary>
		internal Message CreateMessageCopy() => GetBuffer().CreateMessage();
		internal MessageBuffer GetBuffer() => messageBuffer;
		internal BufferedMessageFault? GetBody() => replyHolder.Value;

		private BufferedMessageFault? GetReply() => BufferedMessageFault.FromBuffer(GetBuffer());

		internal GarleLiaFaultException CreateFaultException()
		{
			if (!IsFault)
				throw new InvalidOperationException("GarleLiaMessage is not a SOAP fault.");

			return new GarleLiaFaultException(GetBody(), Action);
		}

		/// <summary>
		/// The caller gets a deep copy, so edits to it do not change the stored document that
		/// ToString reads.
		/// </summary>
		public XmlDocument ToXmlDocument() => (XmlDocument)xmlDocument.Clone();

		internal T DeserializeBody<T>()
		{
			// The SOAP envelope namespace is the serializer's default, so body elements with no
			// namespace of their own are matched in it.
			XmlSerializer serializer = new XmlSerializer(typeof(T), "http://schemas.xmlsoap.org/soap/envelope/");
			using (var message = CreateMessageCopy())
			using (XmlDictionaryReader reader = message.GetReaderAtBodyContents())
				return (T)serializer.Deserialize(reader);
		}

		private static MessageBuffer CreateMessageBuffer(XmlDocument xmlDocument, MessageVersion version, int maxBufferSize, string action = "")
		{
			if (xmlDocument is null)
				throw new ArgumentNullException(nameof(xmlDocument));

			// An empty document, such as the one the parameterless constructor passes, yields a
			// message with an empty body. Any other document is read as a full envelope, with at
			// most 16384 bytes of headers.
			if (xmlDocument.ChildNodes.Count == 0)
			{
				using (Message messageFromXmlDoc = Message.CreateMessage(version, action))
					return messageFromXmlDoc.CreateBufferedCopy(maxBufferSize);
			}
			else
			{
				using (var reader = new XmlNodeReader(xmlDocument))
				using (Message messageFromXmlDoc = Message.CreateMessage(reader, MaxSizeOfHeaders, version))
				{
					// The action argument replaces any action header read from the document, and
					// it is an empty string unless the caller passes another.
					messageFromXmlDoc.Headers.Action = action;
					// The buffered copy outlives the temporary message and reader, which are
					// disposed on return.
					return messageFromXmlDoc.CreateBufferedCopy(maxBufferSize);
				}
			}
		}

		public override string ToString() => ToString(false, SaveOptions.None);
		public string ToString(bool omitDeclaration, SaveOptions saveOptions)
		{
			XDocument xDoc = XDocument.Parse(ToXmlDocument().OuterXml);
			// XDocument.ToString leaves out the declaration, so it is put in front here unless the
			// caller omits it.
			string declarationString = omitDeclaration ? string.Empty : xDoc.Declaration?.ToString() ?? string.Empty;
			string xDocBodyString = xDoc.ToString(saveOptions);
			return $"{declarationString}{xDocBodyString}";
		}

		#region IDisposable

		private bool isDisposed;

		protected virtual void Dispose(bool disposing)
		{
			if (!isDisposed)
			{
				if (disposing)
				{
					message.Close();
					GetBuffer().Close();
				}

				isDisposed = true;
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
