using System;
using System.Text.Json.Serialization;
using WellaLio;

namespace DeviceDiscovery;

/// <summary>
/// A bank transfer reported by the NOP server: its end-to-end id (the QR payment's transaction id), when it was
/// received, the amount and the account it was paid to.
/// </summary>
internal sealed class BankTransaction
{
    [JsonPropertyName("end_to_end_id")]
    public string EndToEndId { get; set; }

    [JsonPropertyName("received_at")]
    public DateTimeOffset ReceivedAt { get; set; }

    [JsonPropertyName("transaction_amount")]
    public BankTransactionAmount TransactionAmount { get; set; }

    [JsonPropertyName("creditor_iban")]
    public string CreditorIban { get; set; }

    /// <summary>
    /// Compares the normalized IBANs; an account that is no valid IBAN matches nothing.
    /// </summary>
    public bool MatchesIban(Iban iban) => Iban.TryParse(CreditorIban, out var creditorIban) && creditorIban == iban;
}

internal sealed record BankTransactionAmount
{
    [JsonPropertyName("amount")]
    public decimal Amount { get; init; }

    [JsonPropertyName("currency")]
    public string Currency { get; init; }

    public override string ToString() => $"{Amount.ToString(System.Globalization.CultureInfo.InvariantCulture)} {Currency}";
}
