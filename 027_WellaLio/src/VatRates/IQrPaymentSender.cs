/*
 * Declares an async, cancellable sender for one QrPayment.
 */
#nullable enable
using System.Threading;
using System.Threading.Tasks;
using WellaLio;

namespace VatRates
{
	internal interface IQrPaymentSender
	{
		Task SendQrPayment(QrPayment payment, CancellationToken cancellationToken);
	}
}
