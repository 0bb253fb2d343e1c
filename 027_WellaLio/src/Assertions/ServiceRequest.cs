/*
 * Base for outgoing signed SOAP requests. It stores the target URI, the payload object and its
 * type, and a signing certificate. On the first GetResponse, it serializes the payload as UTF-8
 * XML, wraps it in an envelope, signs it with the certificate and caches the resulting XmlRequest
 * under a lock. Later calls reuse that cache. SetCertificate clears the cache so the next call
 * re-signs with the new certificate. Dispose disposes the cached request object if one was built.
 */
using ChduLite.Initialization;
using Messages;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Xml;
using VatRates;

namespace Assertions
{
    internal abstract class ServiceRequest : IDisposable
    {
        private XmlRequest? apiService;
        private readonly object syncApi;
        private readonly Uri requestUri;
        private readonly object payload;
        private readonly Type payloadType;
        /// <summary>
        /// Null-forgiving initializer only. Every constructor assigns the field through the
        /// Certificate setter after a null check.
        /// </summary>
        private SigningCertificate certificate = null!;
        private bool disposed;
        /// <summary>
        /// Default in effect until Timeout is set. The value is copied into the XmlRequest only
        /// when that request is created.
        /// </summary>
        private int timeout = 2000;

        /// <summary>
        /// Resolves the endpoint to its URI through EnvironmentUriExtensions.GetEnvironmentUri,
        /// then delegates to the URI constructor. The DynamicallyAccessedMembers annotation tells
        /// the trimmer to keep the payload type's parameterless constructor and public members,
        /// because serialization reaches them by reflection.
        /// </summary>
        protected ServiceRequest(EndpointKind endpoint,
                                 object payload,
                                 [DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicParameterlessConstructor |
                                                             DynamicallyAccessedMemberTypes.PublicFields |
                                                             DynamicallyAccessedMemberTypes.PublicProperties)]
                                 Type payloadType,
                                 SigningCertificate certificate)
            : this(EnvironmentUriExtensions.GetEnvironmentUri(endpoint),
                   payload,
                   payloadType,
                   certificate)
        {
        }

        internal ServiceRequest(Uri requestUri,
                                object payload,
                                [DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicParameterlessConstructor |
                                                            DynamicallyAccessedMemberTypes.PublicFields |
                                                            DynamicallyAccessedMemberTypes.PublicProperties)]
                                Type payloadType,
                                SigningCertificate certificate)
        {
            // Each argument is null-checked, and ArgumentNullException is thrown on the first one
            // missing.
            this.requestUri = requestUri ?? throw new ArgumentNullException(Strings.bU());
            this.payload = payload ?? throw new ArgumentNullException(Strings.bK());
            this.payloadType = payloadType ?? throw new ArgumentNullException(Strings.bu());
            this.Certificate = certificate ?? throw new ArgumentNullException(Strings.bV());

            this.payloadType = payloadType;
            this.syncApi = new();
        }

        public Uri Uri => this.requestUri;

        public object Payload => this.payload;

        [DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicParameterlessConstructor |
                                    DynamicallyAccessedMemberTypes.PublicFields |
                                    DynamicallyAccessedMemberTypes.PublicProperties)]
        public Type PayloadType => this.payloadType;

        public SigningCertificate Certificate
        {
            get => this.certificate;
            private set => this.certificate = value;
        }

        /// <summary>
        /// Changing Timeout after GetResponse has built the cached request does not affect that
        /// request. Only SetCertificate clears the cache.
        /// </summary>
        public int Timeout
        {
            get => this.timeout;
            set
            {
                // The value passes through PortValidator.ValidatePort before it is stored, so a
                // value that method rejects leaves the previous timeout in place.
                PortValidator.ValidatePort(value);
                this.timeout = value;
            }
        }

        protected Encoding Encoding => Encoding.UTF8;

        /// <summary>
        /// After replacing the certificate, the cached request is cleared so its signature is
        /// rebuilt on the next GetResponse.
        /// </summary>
        public void SetCertificate(SigningCertificate certificate)
        {
            this.Certificate = certificate ?? throw new ArgumentNullException(Strings.bV());
            this.ResetService();
        }

        private void ResetService()
        {
            // Uses the same lock as GetOrCreateService, so a concurrent caller gets either the old
            // request or one signed with the new certificate.
            lock (this.syncApi)
            {
                this.apiService = null;
            }
        }

        /// <summary>
        /// No network call happens here. It returns the prepared, signed request object, and
        /// callers then call SendAsync on it.
        /// </summary>
        public XmlRequest GetResponse()
        {
            return this.GetOrCreateService();
        }

        private XmlRequest GetOrCreateService()
        {
            // The lock ensures concurrent first callers build and sign the document only once.
            lock (this.syncApi)
            {
                XmlRequest? service = this.apiService;

                if (service is null)
                {
                    service = this.CreateService();
                    this.apiService = service;
                }

                return service;
            }
        }

        /// <summary>
        /// Serializes the payload with its declared type and UTF-8, wraps it in a SOAP envelope,
        /// signs the whole envelope with the current certificate, then creates the request with the
        /// URI and the current Timeout.
        /// </summary>
        private XmlRequest CreateService()
        {
            XmlDocument payload = SignedXmlService.SignDocument(
                XmlRequests.WrapInEnvelope(
                    XmlSerialization.SerializeToDocument(this.Payload, this.PayloadType, Strings.bt(), this.Encoding)),
                this.Certificate);
            XmlRequest apiService = new(this.Uri, payload)
            {
                Timeout = this.Timeout
            };

            return apiService;
        }

        /// <summary>
        /// Repeated calls are no-ops because of the disposed flag. The cached request is disposed
        /// only when called from Dispose, not from a finalizer path.
        /// </summary>
        protected virtual void Dispose3(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.apiService?.Dispose();
                }

                this.disposed = true;
            }
        }

        public void Dispose()
        {
            this.Dispose3(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
