/*
 * Base for a signed registration request. It serializes the payload to XML, wraps it in a SOAP
 * envelope, signs it with the certificate and caches the result as a GarleLiaRequestMessage. The
 * cache is built on the first GetRequestMessage call under a lock. SetCertificate clears it, so
 * the next call signs again. The built message carries a callback that verifies the response
 * signature and checks the signer's subject against the environment of the request's Uri.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml;
using FaultDetails;
using JetBrains.Annotations;
using static Text.StringTable;

namespace WellaLioClient
{
    public abstract class GarleLiaRequest
    {
        private GarleLiaRequestMessage message;
        private readonly object messageLockObject;
        private readonly Uri uri;
        private readonly object payload;
        private X509Certificate2 certificate;
        private int timeout = 2000;

        public GarleLiaRequest([NotNull] GarleLiaEnvironment environment, [NotNull] object payload, [NotNull] X509Certificate2 certificate)
          : this(environment.ToServiceUri(), payload, certificate)
        {
        }

        internal GarleLiaRequest([NotNull] Uri uri, [NotNull] object payload, [NotNull] X509Certificate2 certificate)
        {
            this.uri = uri ?? throw new ArgumentNullException(GetString14());
            this.payload = payload ?? throw new ArgumentNullException(GetString15());
            // The private setter is used directly, so no cache reset runs; no message exists yet
            // anyway.
            this.Certificate = certificate ?? throw new ArgumentNullException(GetString16());
            this.messageLockObject = new object();
        }

        public Uri Uri => this.uri;

        public object Payload => this.payload;

        public X509Certificate2 Certificate
        {
            get => this.certificate;
            private set => this.certificate = value;
        }

        /// <summary>
        /// The cached message keeps the timeout it was built with. Only SetCertificate clears the
        /// cache, so changing Timeout after GetRequestMessage has no effect on that message.
        /// </summary>
        public int Timeout
        {
            get => this.timeout;
            set
            {
                Validation.ValidateYear(value);
                this.timeout = value;
            }
        }

        /// <summary>
        /// UTF-8 is the encoding passed to payload serialization.
        /// </summary>
        protected Encoding Encoding => Encoding.UTF8;

        public void SetCertificate([NotNull] X509Certificate2 certificate)
        {
            this.Certificate = certificate ?? throw new ArgumentNullException(GetString16());
            this.OnCertificateChanged();
        }

        private void OnCertificateChanged()
        {
            lock (this.messageLockObject)
            {
                this.message = null;
            }
        }

        public GarleLiaRequestMessage GetRequestMessage() => this.GetOrCreateMessage();

        private GarleLiaRequestMessage GetOrCreateMessage()
        {
            lock (this.messageLockObject)
            {
                // The check and the store both happen under one lock. Concurrent first callers
                // therefore share a single serialization and signing.
                var message = this.message;

                if (message == null)
                {
                    message = this.CreateRequestMessage();
                    this.message = message;
                }

                return message;
            }
        }

        private GarleLiaRequestMessage CreateRequestMessage()
        {
            var payloadType = this.Payload.GetType();

            // The envelope is built before signing, so the signature is computed over the full
            // envelope document.
            var document = SoapEnvelopeBuilder.BuildEnvelope(XmlSerializationHelper.SerializeToDocument(this.Payload, payloadType, GetString12(), this.Encoding));
            var requestDocument = XmlSignatureHelper.SignDocument(document, this.Certificate);

            return new GarleLiaRequestMessage(Uri, requestDocument)
            {
                Timeout = this.Timeout,
                ResponseValidationCallback = this.OnValidateDocument
            };
        }

        private void OnValidateDocument(XmlDocument document)
        {
            bool valid;
            try
            {
                // Verification also yields the signing certificate, whose subject is checked
                // below. Its result is combined with those subject checks.
                valid = XmlSignatureHelper.VerifySignature(document, out var certificate);

                // The environment is recovered from the request Uri. A Uri that maps to no
                // environment fails validation.
                if (!EnvironmentUriExtensions.TryGetEnvironment(this.Uri, out var environment))
                {
                    throw new InvalidOperationException(GetString17());
                }
                // The subject is parsed into name and value parts. Production requires three
                // specific pairs to be present, while Playground requires only the first two of
                // them.
                var certificateName = new ParameterList(certificate.Subject);
                switch (environment)
                {
                    case GarleLiaEnvironment.Production:
                        valid &= certificateName.Contains(GetString18(), GetString19()) &&
                                 certificateName.Contains(GetString20(), GetString21()) &&
                                 certificateName.Contains(GetString22(), GetString23());
                        break;
                    case GarleLiaEnvironment.Playground:
                        valid &= certificateName.Contains(GetString18(), GetString19()) &&
                                 certificateName.Contains(GetString20(), GetString21());
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }
            catch (Exception e)
            {
                // Any failure during the checks, including a missing environment, becomes a
                // FormatException with the original error kept as the inner exception.
                throw new FormatException(GetString24(), e);
            }
            if (!valid)
            {
                // This is thrown outside the try block, so a well-formed response that fails the
                // checks surfaces as SecurityException, not FormatException.
                throw new System.Security.SecurityException(GetString25());
            }
        }
    }
}
