/*
 * Abstract JSON base for the response part of a registration result; it carries only the
 * processing date, which incoming JSON must include.
 */
using Newtonsoft.Json;
using System;

namespace WellaLio.API.DTOs
{
  [JsonObject(MemberSerialization.OptIn)]
  public abstract class RegisterResultResponseDTO
  {
    protected RegisterResultResponseDTO() { }

    protected RegisterResultResponseDTO(RegisterResultResponse model)
    {
      if (model is null)
      {
        throw new ArgumentNullException(nameof(model));
      }

      this.ProcessDate = model.ProcessDate;
    }
    #nullable disable

    [JsonProperty(Required = Required.Always)]
    public DateTimeOffset ProcessDate { get; set; }
    #nullable restore
  }
}
