/*
 * Adds no members; the only constructor passes the model to the base type.
 */
using Newtonsoft.Json;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
public sealed class RegisterLocationResultResponseDTO : RegisterResultResponseDTO
{
  public RegisterLocationResultResponseDTO(RegisterLocationResultResponse model)
    : base(model)
  {
  }
}
