/*
 * Maps a receipt payment's name and amount to and from a JSON shape. With OptIn, only members
 * marked JsonProperty are serialized, and Required.Always makes deserialization fail when either
 * one is missing.
 */
using Newtonsoft.Json;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public sealed class ReceiptPaymentDTO
{
    public ReceiptPaymentDTO()
    {
    }

    public ReceiptPaymentDTO(ReceiptPayment payment) : this()
    {
        if (payment is null)
        {
            throw new ArgumentNullException(nameof(payment));
        }

        Name = (string)payment.Name;
        Amount = (decimal)payment.Amount;
    }

    [JsonProperty(Required = Required.Always)]
    public string? Name { get; set; }

    [JsonProperty(Required = Required.Always)]
    public decimal Amount { get; set; }


    /// <summary>
    /// The null-forgiving Name assumes the property was set, either by the payment constructor or
    /// by required JSON deserialization.
    /// </summary>
    public ReceiptPayment ToReceiptPayment()
    {
        return new ReceiptPayment((ReceiptPaymentName)Name!, (Amount)Amount);
    }
}
