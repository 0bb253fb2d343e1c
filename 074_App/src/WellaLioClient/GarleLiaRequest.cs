/*
 * Holds an endpoint URI, a payload object and a signing certificate, and builds a signed SOAP
 * request message from them on demand. To build the message, the payload is serialized to XML,
 * wrapped in an envelope and signed with the certificate, and the current timeout is passed along.
 * The result is cached under a lock, and calling SetCertificate clears the cache so the next
 * request is signed again. Dispose disposes the cached message and the certificate.
 */
using App.Faults;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;

namespace WellaLioClient
{
	public abstract class GarleLiaRequest : IDisposable
	{
		private GarleLiaRequestMessage? requestMessage;

		/// <summary>
		/// This default is copied into each message when it is created, so a change made after the
		/// message is cached does not reach that message.
		/// </summary>
		private int timeout = 2000;
		private readonly object syncRoot;

		private readonly Uri uri;
		private readonly object payload;
		private X509Certificate2 certificate;

		public Uri Uri => uri;
		public object Payload => payload;
		public X509Certificate2 Certificate { get => certificate; private set => certificate = value; }
		public int Timeout
		{
			get => timeout;
			set
			{
				YearValidator.ValidateYear(value);
				timeout = value;
			}
		}
		protected Encoding Encoding => Encoding.UTF8;

		protected GarleLiaRequest(GarleLiaEnvironment environment, object payload, X509Certificate2 certificate)
			: this(EnvironmentUris.ToEndpointUri(environment), payload, certificate)
		{
		}

		internal GarleLiaRequest(Uri uri, object payload, X509Certificate2 certificate)
		{
			this.uri = uri ?? throw new ArgumentNullException(nameof(uri));
			this.payload = payload ?? throw new ArgumentNullException(nameof(payload));
			Certificate = certificate ?? throw new ArgumentNullException(nameof(certificate));
			syncRoot = new object();
		}

		public void SetCertificate(X509Certificate2 certificate)
		{
			Certificate = certificate ?? throw new ArgumentNullException(nameof(certificate));
			// The cached message was signed with the old certificate, so it is cleared here and
			// the next GetRequestMessage call builds and signs a new one.
			InvalidateRequestMessage();
		}

		private void InvalidateRequestMessage()
		{
			lock (syncRoot)
			{
				requestMessage = null;
			}
		}

		public GarleLiaRequestMessage GetRequestMessage() => GetOrCreateRequestMessage();

		private GarleLiaRequestMessage GetOrCreateRequestMessage()
		{
			// The lock makes concurrent callers share the one instance that is created.
			lock (syncRoot)
			{
				GarleLiaRequestMessage? localRequestMessage = requestMessage;
				if (localRequestMessage == null)
				{
					localRequestMessage = CreateRequestMessage();
					requestMessage = localRequestMessage;
				}
				return localRequestMessage;
			}
		}

		private GarleLiaRequestMessage CreateRequestMessage()
		{
			Type type = Payload.GetType();
			// The payload is serialized by its runtime type, so members of a derived payload type
			// are included.
			XmlDocument payloadXml = XmlSerializationHelper.SerializeToDocument(Payload, type, "http://schemas.xmlsoap.org/soap/envelope/", Encoding);
			// The payload is wrapped before signing, so the signature covers the whole envelope.
			XmlDocument requestXml = SoapSignatureHelper.SignDocument(XmlRequestBuilder.WrapInEnvelope(payloadXml), Certificate);
			return new GarleLiaRequestMessage(Uri, requestXml) 
			{ 
				Timeout = Timeout,
			};
		}

		#region IDisposable

		private bool isDisposed;

		protected virtual void Dispose(bool disposing)
		{
			if (!isDisposed)
			{
				if (disposing)
				{
					requestMessage?.Dispose();
					// The request disposes its certificate, including one passed in through
					// SetCertificate.
					Certificate.Dispose();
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
