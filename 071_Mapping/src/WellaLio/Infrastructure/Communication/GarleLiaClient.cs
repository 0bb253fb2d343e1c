/*
 * Turns core receipt and location registration requests into client-library DTOs and passes each
 * DTO, with the caller's certificate, to a single FluentClient built from the configuration. Each
 * CreateRequest wraps the prepared request in a typed client object that callers use to get the
 * response. Endpoint and timeout are read from that same FluentClient, so they always reflect the
 * configuration it was built with.
 */
using System;
using System.ServiceModel;
using System.Threading;
using Mapping;
using CollectionExtensions;
using WellaLio.Core;
using WellaLio.Core.Data;
using WellaLio.Core.Exceptions;
using WellaLioClient;
using WellaLioClient.Exceptions;
using Cache = WellaLioClient.DTOs;

namespace WellaLio.Infrastructure.Communication
{
    public sealed class GarleLiaClient : IEKasaClient
    {
        private readonly FluentClient _fluentClient;

        public Uri EndpointUri => _fluentClient.Uri;
        public int RequestTimeout => _fluentClient.Timeout;

        /// <summary>
        /// Uses the library's default configuration.
        /// </summary>
        public GarleLiaClient() : this(WellaLioClient.Configuration.CreateDefault())
        {
        }

        public GarleLiaClient(WellaLioClient.Configuration configuration)
        {
            _fluentClient = new FluentClient(configuration);
        }

        public IEKasaClientRequest<ReceiptRegistrationResult> CreateRequest(ReceiptRegistrationRequest receipt,
            System.Security.Cryptography.X509Certificates.X509Certificate2 certificate)
        {
            // A null request is rejected before conversion, because the DTO extension method is
            // called on it directly.
            if (receipt == null)
            {
                throw new ArgumentNullException(nameof(receipt));
            }

            Cache.RegisterReceiptRequest clientRequest = receipt.ToRegisterReceiptRequestDto();

            return new ReceiptRegistrationClient(_fluentClient.CreateRequest(clientRequest, certificate));
        }

        public IEKasaClientRequest<LocationRegistrationResult> CreateRequest(LocationRegistrationRequest location,
            System.Security.Cryptography.X509Certificates.X509Certificate2 certificate)
        {
            // Location requests are checked the same way before conversion.
            if (location == null)
            {
                throw new ArgumentNullException(nameof(location));
            }

            Cache.RegisterLocationRequest clientRequest = location.ToRegisterLocationRequestDto();

            return new LocationRegistrationClient(_fluentClient.CreateRequest(clientRequest, certificate));
        }
    }
}
