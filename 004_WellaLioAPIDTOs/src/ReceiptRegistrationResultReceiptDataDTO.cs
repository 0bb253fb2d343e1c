/*
 * Carries only the registered receipt's Id. The model constructor throws on null, and the Id key
 * must be present and non-null in JSON.
 */
using System;

using Newtonsoft.Json;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
public sealed class ReceiptRegistrationResultReceiptDataDTO
{
  public ReceiptRegistrationResultReceiptDataDTO()
  {
  }

  public ReceiptRegistrationResultReceiptDataDTO(ReceiptRegistrationResultReceiptData data)
  {
    if (data is null)
    {
      throw new ArgumentNullException(nameof(data));
    }

    Id = data.Id;
  }

  [JsonProperty(Required = Required.Always)]
  public string Id { get; set; }
}
