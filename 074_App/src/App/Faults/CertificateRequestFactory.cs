namespace App.Faults
{
    using System;
    using System.Net;
    using System.Security.Cryptography.X509Certificates;
    using System.ServiceModel;

    /// <summary>
    /// Request factory using a client certificate.
    /// </summary>
    internal class CertificateRequestFactory : RequestFactoryBase
    {
        private readonly X509Certificate2 cert;

        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateRequestFactory"/> class.
        /// </summary>
        /// <param name="cert">The cert.</param>
        public CertificateRequestFactory(X509Certificate2 cert)
        {
            this.cert = cert;
        }

        /// <inheritdoc/>
        public IWebRequest CreateRequest(Uri uri)
        {
            // The cast requires an http or https URI, as in the other factories.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            // Every request from this factory gets the same certificate instance, shared rather
            // than copied per request.
            request.ClientCertificates.Add(this.cert);
            return new HttpWebRequestAdapter(request);
        }

        /// <inheritdoc/>
        public IWebRequest CreateRequest(string uri)
        {
            // This parses the string and delegates, so both overloads attach the certificate.
            return this.CreateRequest(new Uri(uri));
        }
    }
}
