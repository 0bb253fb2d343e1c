/*
 * Exposes a location registration result with typed Request and Response. It hides the base
 * properties with new and casts the stored values. When the model's request or response is null,
 * the matching property stays null.
 */
using System;

using Newtonsoft.Json;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
public sealed class RegisterLocationResultDTO : RegisterResultDTO
{
  public RegisterLocationResultDTO()
  {
  }

  public RegisterLocationResultDTO(RegisterLocationResult model)
    : base(model)
  {
    if (model is null)
    {
      throw new ArgumentNullException(nameof(model));
    }

    if (model.Request != null)
    {
      Request = new(model.Request);
    }

    if (model.Response != null)
    {
      Response = new(model.Response);
    }
  }

  [JsonProperty(Required = Required.Always)]
  public new RegisterLocationResultRequestDTO Request
  {
    // Throws InvalidCastException if the base holds a Request of another type.
    get => (RegisterLocationResultRequestDTO)base.Request;
    set => base.Request = value;
  }

  [JsonProperty(Required = Required.AllowNull)]
  public new RegisterLocationResultResponseDTO Response
  {
    get => (RegisterLocationResultResponseDTO)base.Response;
    set => base.Response = value;
  }
}
