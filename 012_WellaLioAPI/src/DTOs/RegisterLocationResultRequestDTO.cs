/*
 * Request part of a location registration result. The base handles the common fields, and this
 * class adds the registered location data as a DTO.
 */
using Newtonsoft.Json;
using WellaLio.Core.Data;
using System;

namespace WellaLio.API.DTOs
{
  /// <summary>
  /// Kasa service register location result request.
  /// </summary>
  [JsonObject(MemberSerialization.OptIn)]
  public sealed class RegisterLocationResultRequestDTO
    : RegisterResultRequestDTO
  {
    #region Constructor

    public RegisterLocationResultRequestDTO()
    {
    }

    public RegisterLocationResultRequestDTO(RegisterLocationResultRequest model)
      : base(model)
    {
      if (model == null)
        throw new ArgumentNullException(nameof(model));

      // Data is built from the model's data every time this constructor runs, matching
      // Required.Always on the property.
      Data = new LocationRegistrationDataDTO(model.Data);
    }

    #endregion

    #region Properties

    [JsonProperty(Required = Required.Always)]
    public LocationRegistrationDataDTO Data { get; set; }

    #endregion
  }
}
