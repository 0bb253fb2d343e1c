/*
 * Holds client settings (an optional fixed environment, an optional service URL and a timeout) and
 * builds register-receipt and register-location request objects from them. For each build it
 * derives the environment from the cash register code in the request and checks it against the
 * configured one. It then picks the endpoint URI and copies its own timeout onto the new request.
 */
using System.ServiceModel.Channels;
using WellaLio;
using WellaLio.Configuration;
using WellaLioClient.DTOs;
using static Messages.Strings;

namespace Assertions
{
	sealed class ReceiptClient
	{
        /// <summary>
        /// Not readonly, because the Timeout setter can change it after construction.
        /// </summary>
        private int timeout;
        private readonly EndpointKind? environment;
        private readonly Uri? serviceUrl;
        private readonly MessageVersion messageVersion;

        public ReceiptClient() : this(ReceiptClientOptions.CreateDefault())
        {               
        }

        public ReceiptClient(ReceiptClientOptions options)
        {   
            if (options == null)
                throw new ArgumentNullException(Cb());

            messageVersion = global::Annotations.MessageVersions.Soap12;

            environment = options.Environment;
            serviceUrl = options.ServiceUrl;
            // The value goes through the property so that the setter's validation runs; when the
            // options carry no timeout, 2000 is used.
            Timeout = options.Timeout ?? 2000;
        }

        public EndpointKind? Environment => environment;
        public int Timeout
        {
            get => timeout;

            set
            {
                App.Faults.YearValidator.ValidateYear(value);
                timeout = value;
            }
        }

        internal MessageVersion MessageVersion => messageVersion;

        private Uri GetEndpointUri(string cashRegisterCode)
        {   
            EndpointKind kind = new ORPCode(cashRegisterCode).GetEnvironment();

            // A client pinned to one environment rejects codes from the other. For example, a
            // client set to Production2 that gets an integration code (which maps to Playground2)
            // throws the mismatch exception.
            if (Environment.HasValue && Environment.Value != kind)
                throw new GarleLiaEnvironmentMismatchException(new ValueMismatch<GarleLiaEnvironment>(kind.ToEnvironment(), Environment.Value.ToEnvironment()));

            // An explicit service URL replaces the per-environment URI, but only after the
            // environment check has passed.
            return serviceUrl ?? kind.GetEnvironmentUri();
        }

        public WellaLioClient.GarleLiaRegisterReceiptRequest CreateRegisterReceiptCall(RegisterReceiptRequest request, global::VatRates.SigningCertificate certificate)
            => new WellaLioClient.GarleLiaRegisterReceiptRequest(GetEndpointUri(request.ReceiptData.CashRegisterCode), request, certificate.ToX509Certificate2())
            {
                Timeout = Timeout,
            };

        public WellaLioClient.GarleLiaRegisterLocationRequest CreateRegisterLocationCall(WellaLioClient.DTOs.RegisterLocationRequest request, global::VatRates.SigningCertificate certificate)
            => new WellaLioClient.GarleLiaRegisterLocationRequest(GetEndpointUri(request.LocationData.CashRegisterCode), request, certificate.ToX509Certificate2())
            {
                Timeout = Timeout,
            };
    }
}
