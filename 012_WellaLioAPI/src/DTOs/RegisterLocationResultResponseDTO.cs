/*
 * Response part of a location registration result; it adds no members and only passes the model to
 * the base constructor.
 */
using Newtonsoft.Json;
using WellaLio.Core.Data;

namespace WellaLio.API.DTOs
{
  /// <summary>
  /// Register location result response.
  /// </summary>
  [JsonObject(MemberSerialization.OptIn)]
  public sealed class RegisterLocationResultResponseDTO
    : RegisterResultResponseDTO
  {
    #region Constructor

    public RegisterLocationResultResponseDTO(RegisterLocationResultResponse model)
      : base(model)
    {
    }

    #endregion
  }
}
