/*
 * Declares a fiscal client with a nullable Environment. Its two RegisterReceipt overloads, chosen
 * by request type, each take a SigningCertificate and return an operation over the matching
 * result.
 */
#nullable enable
using GarleLia.Results;
using WellaLio;
using VatRates;
using WellaLio.Core.Data;
using WellaLio.Configuration;

namespace Utilities
{
	internal interface IFiscalClient
	{
		GarleLiaEnvironment? Environment { get; }
		IOperation<ReceiptRegistrationResult> RegisterReceipt(ReceiptRegistrationRequest request, SigningCertificate certificate);
		IOperation<LocationRegistrationResult> RegisterReceipt(LocationRegistrationRequest request, SigningCertificate certificate);
	}
}
