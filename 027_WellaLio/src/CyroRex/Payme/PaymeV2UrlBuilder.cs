using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace CyroRex.Payme
{
    /// <summary>
    /// Builds a Payme (version 2) payment link for mobile payments: the creditor's account, the amount in euro,
    /// the payment identifier, the creditor's name and an optional message, as query parameters of the link.
    /// </summary>
    public sealed class PaymeV2UrlBuilder
    {
        private const string BaseUrl = "https://payme.sk/";
        private const string Version = "2";
        private const string Currency = "EUR";

        private readonly Iban iban;
        private readonly Amount amount;
        private readonly PaymentEndToEndId paymentEndToEndId;
        private readonly CreditorName creditorName;
        private string? message;

        private PaymeV2UrlBuilder(Iban iban, Amount amount, PaymentEndToEndId paymentEndToEndId, CreditorName creditorName)
        {
            this.iban = iban;
            this.amount = amount;
            this.paymentEndToEndId = paymentEndToEndId;
            this.creditorName = creditorName;
        }

        public static PaymeV2UrlBuilder ForMobilePayments(Iban iban, Amount amount, PaymentEndToEndId paymentEndToEndId, CreditorName creditorName)
            => new(iban, amount, paymentEndToEndId, creditorName);

        public PaymeV2UrlBuilder WithMessage(string? message)
        {
            this.message = message;
            return this;
        }

        public Uri Build()
        {
            var parameters = new List<KeyValuePair<string, string?>>
            {
                new("V", Version),
                new("IBAN", iban.Value),
                new("AM", amount.Value.ToString("0.00", CultureInfo.InvariantCulture)),
                new("CC", Currency),
                new("PI", paymentEndToEndId.Value),
                new("MSG", message),
                new("CN", creditorName.Value),
            };

            string query = string.Join("&", parameters
                .Where(p => !string.IsNullOrEmpty(p.Value))
                .Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value!)));

            return new Uri(BaseUrl + "?" + query);
        }
    }

    /// <summary>Turns a recipient message into the text of a Payme link (none when it is empty).</summary>
    internal static class MessageEncoder
    {
        internal static string? A(WellaLio.QrPaymentRecipientMessage message) => message.Value;
    }
}
