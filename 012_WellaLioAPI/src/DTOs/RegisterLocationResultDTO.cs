/*
 * Location registration result whose request and response are kept by the RegisterResultDTO base.
 * Hiding properties re-expose them with location-specific types, and both views read and write the
 * same base storage.
 */
using Newtonsoft.Json;
using WellaLio.Core.Data;
using System;

namespace WellaLio.API.DTOs
{
  /// <summary>
  /// Register location result.
  /// </summary>
  [JsonObject(MemberSerialization.OptIn)]
  public sealed class RegisterLocationResultDTO
    : RegisterResultDTO
  {
    #region Constructor

    public RegisterLocationResultDTO()
    {
    }

    public RegisterLocationResultDTO(RegisterLocationResult model)
      : base(model)
    {
      if (model == null)
        throw new ArgumentNullException(nameof(model));
      
      // Request and Response are wrapped only when the model has them; otherwise they stay null.
      if (model.Request != null)
        Request = new RegisterLocationResultRequestDTO(model.Request);

      if (model.Response != null)
        Response = new RegisterLocationResultResponseDTO(model.Response);
    }

    #endregion

    #region Properties

    /// <summary>
    /// The getter casts the base value, so a base Request of another DTO type would throw
    /// InvalidCastException here.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    public new RegisterLocationResultRequestDTO Request
    {
      get => (RegisterLocationResultRequestDTO)base.Request;
      set => base.Request = value;
    }

    [JsonProperty(Required = Required.AllowNull)]
    public new RegisterLocationResultResponseDTO Response
    {
      get => (RegisterLocationResultResponseDTO)base.Response;
      set => base.Response = value;
    }

    #endregion
  }
}
