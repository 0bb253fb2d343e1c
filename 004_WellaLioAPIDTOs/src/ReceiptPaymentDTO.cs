/*
 * Converts a payment model to a JSON DTO and back. Opt-in serialization writes only the two
 * required properties. The parameterless constructor serves deserialization, and the model
 * constructor rejects null.
 */
using System;

using Newtonsoft.Json;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
public sealed class ReceiptPaymentDTO
{
  public ReceiptPaymentDTO()
  {
  }

  public ReceiptPaymentDTO(ReceiptPayment payment)
    : this()
  {
    if (payment is null)
    {
      throw new ArgumentNullException(nameof(payment));
    }

    Name = payment.Name;
    Amount = payment.Amount;
  }

  [JsonProperty(Required = Required.Always)]
  public string Name { get; set; }

  [JsonProperty(Required = Required.Always)]
  public decimal Amount { get; set; }

  public ReceiptPayment ToModel()
  {
    return new(Name, Amount);
  }
}
