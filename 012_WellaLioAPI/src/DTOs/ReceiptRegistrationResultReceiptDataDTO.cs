/*
 * Holds the receipt id returned by a registration, copied from
 * ReceiptRegistrationResultReceiptData. The parameterless constructor serves deserialization, and
 * Id must be present and non-null.
 */
using Newtonsoft.Json;
using WellaLio.Core;
using WellaLio.Core.Data;
using System;

namespace WellaLio.API.DTOs
{
  /// <summary>
  /// Receipt registration result data.
  /// </summary>
  [JsonObject(MemberSerialization.OptIn)]
  public sealed class ReceiptRegistrationResultReceiptDataDTO
  {
    #region Ctor

    public ReceiptRegistrationResultReceiptDataDTO()
    {
    }

    /// <summary>
    /// Throws on a null model, so an Id is always copied when this constructor succeeds.
    /// </summary>
    public ReceiptRegistrationResultReceiptDataDTO(ReceiptRegistrationResultReceiptData data)
    {
      if (data == null)
        throw new ArgumentNullException(nameof(data));

      Id = (string)data.Id;
    }

    #endregion

    #region Props

    [JsonProperty(Required = Required.Always)]
    public string Id { get; set; }

    #endregion
  }
}
