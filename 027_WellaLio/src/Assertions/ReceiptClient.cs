using System.ServiceModel.Channels;
using WellaLio;
using WellaLioClient.DTOs;
using static Messages.Strings;

namespace Assertions
{
	sealed class ReceiptClient
	{
        private int timeout;
        private readonly EndpointKind? environment;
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
            Timeout = options.Timeout ?? 2000;
        }

        public EndpointKind? Environment => environment;
        public int Timeout
        {
            get => timeout;

            set
            {
                PortValidator.ValidatePort(value);
                timeout = value;
            }
        }

        internal MessageVersion MessageVersion => messageVersion;

        private Uri GetEndpointUri(string cashRegisterCode)
        {   
            EndpointKind kind = new ORPCode(cashRegisterCode).GetEnvironment();

            if (Environment.HasValue && Environment.Value != kind)
                throw new GarleLiaEnvironmentMismatchException(new ValueMismatch<GarleLiaEnvironment>(kind.ToEnvironment(), Environment.Value.ToEnvironment()));

            return kind.GetEnvironmentUri();
        }

        public global::ChduLite.Initialization.RegisterReceiptOperation CreateRegisterReceiptCall(RegisterReceiptRequest request, global::VatRates.SigningCertificate certificate)
            => new global::ChduLite.Initialization.RegisterReceiptOperation(GetEndpointUri(request.ReceiptData.CashRegisterCode), request, certificate)
            {
                Timeout = Timeout,
            };

        public global::ChduLite.Initialization.RegisterLocationOperation CreateRegisterLocationCall(WellaLioClient.DTOs.RegisterLocationRequest request, global::VatRates.SigningCertificate certificate)
            => new global::ChduLite.Initialization.RegisterLocationOperation(GetEndpointUri(request.LocationData.CashRegisterCode), request, certificate)
            {
                Timeout = Timeout,
            };
    }
}
