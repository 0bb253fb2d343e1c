/*
 * Builds typed registration requests that share one endpoint URI and timeout, taken from a
 * Configuration whose Environment picks the endpoint. Each CreateRequest copies the current
 * Timeout into the new request, so changing the client later does not reach requests already
 * created.
 */
using App.Faults;
using Text;
using System;
using System.Security.Cryptography.X509Certificates;
using edto = WellaLioClient.DTOs;

namespace WellaLioClient
{
    public sealed class FluentClient
    {
        private int _timeout;
        private readonly Uri _uri;
        private readonly System.ServiceModel.Channels.MessageVersion _messageVersion;

        public FluentClient() : this(Configuration.CreateDefault())
        {
        }

        public FluentClient(Configuration configuration)
        {
            if (configuration == null)
                throw new ArgumentNullException(StringTable.GetString24());

            // The SOAP message version is fetched once per client and kept for internal callers of
            // GetMessageVersion.
            _messageVersion = SoapVersionProvider.GetMessageVersion();
            _uri = configuration.Environment.ToEndpointUri();
            // A null Timeout in the configuration falls back to 2000 ms, the same default that
            // GarleLiaRequestMessage uses. The value goes through the property setter rather than
            // the field.
            Timeout = configuration.Timeout ?? 2000;
        }

        public Uri Uri => _uri;

        /// <summary>
        /// Gets timeout (in milliseconds) for response from server.
        /// </summary>
        public int Timeout
        {
            get => _timeout;
            set
            {
                YearValidator.ValidateYear(value);
                _timeout = value;
            }
        }

        internal System.ServiceModel.Channels.MessageVersion GetMessageVersion() => _messageVersion;

        public GarleLiaRegisterReceiptRequest CreateRequest(edto::RegisterReceiptRequest receipt, X509Certificate2 certificate) => new GarleLiaRegisterReceiptRequest(Uri, receipt, certificate) { Timeout = Timeout };

        public GarleLiaRegisterLocationRequest CreateRequest(edto::RegisterLocationRequest location, X509Certificate2 certificate) => new GarleLiaRegisterLocationRequest(Uri, location, certificate) { Timeout = Timeout };
    }
}
