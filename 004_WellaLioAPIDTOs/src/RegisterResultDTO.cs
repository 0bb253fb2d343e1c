/*
 * Abstract JSON shape for a registration result, filled from a RegisterResult model, with a
 * factory that picks the concrete receipt or location DTO by the model's runtime type.
 */
using Newtonsoft.Json;
using System;

namespace WellaLio.API.DTOs
{
  [JsonObject(MemberSerialization.OptIn)]
  public abstract class RegisterResultDTO
  {
    protected RegisterResultDTO() { }

    protected RegisterResultDTO(RegisterResult model)
    {
      if (model is null)
      {
        throw new ArgumentNullException(nameof(model));
      }

      // Error stays null when the model has none, and the JSON still carries the property as null.
      if (model.Error is {})
      {
        this.Error = new GarleLiaErrorDTO(model.Error);
      }

      this.IsSuccessful = model.IsSuccessful;
    }
    #nullable disable

    [JsonProperty(Required = Required.Always)]
    public RegisterResultRequestDTO Request { get; set; }

    [JsonProperty(Required = Required.AllowNull)]
    public bool? IsSuccessful { get; set; }

    [JsonProperty(Required = Required.AllowNull)]
    public RegisterResultResponseDTO Response { get; set; }

    [JsonProperty(Required = Required.AllowNull)]
    public GarleLiaErrorDTO Error { get; set; }
    #nullable restore

    /// <summary>
    /// A null result also falls to the discard arm, so it throws ArgumentOutOfRangeException rather
    /// than ArgumentNullException.
    /// </summary>
    public static RegisterResultDTO Create(RegisterResult result) =>
      result switch
      {
        RegisterReceiptResult i => new RegisterReceiptResultDTO(i),
        RegisterLocationResult m => new RegisterLocationResultDTO(m),
        _ => throw new ArgumentOutOfRangeException(nameof(result)),
      };
  }
}
