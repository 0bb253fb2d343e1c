/*
 * Adds the location registration data to the base request DTO. The data is always built from
 * model.Data and must be present in JSON.
 */
using System;

using Newtonsoft.Json;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
public sealed class RegisterLocationResultRequestDTO : RegisterResultRequestDTO
{
  public RegisterLocationResultRequestDTO()
  {
  }

  public RegisterLocationResultRequestDTO(RegisterLocationResultRequest model)
    : base(model)
  {
    if (model is null)
    {
      throw new ArgumentNullException(nameof(model));
    }

    Data = new(model.Data);
  }

  [JsonProperty(Required = Required.Always)]
  public LocationRegistrationDataDTO Data { get; set; }
}
