/*
 * Pairs the validated IBAN that receives payments with the merchant's name.
 */
namespace WellaLio
{
	public record QrPaymentMerchant(Iban Iban, QrPaymentMerchantName Name);
}
