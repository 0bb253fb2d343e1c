/*
 * Abstract JSON base for the request part of a registration result, copying id, external id, date
 * and sending count from a RegisterResultRequest model.
 */
using Newtonsoft.Json;
using System;

namespace WellaLio.API.DTOs
{
  [JsonObject(MemberSerialization.OptIn)]
  public abstract class RegisterResultRequestDTO
  {
    protected RegisterResultRequestDTO() { }

    protected RegisterResultRequestDTO(RegisterResultRequest model)
    {
      if (model is null)
      {
        throw new ArgumentNullException(nameof(model));
      }

      this.Id = model.Id;
      // ExternalId is converted explicitly to string and is the only property here whose type
      // allows null.
      this.ExternalId = (string)model.ExternalId;
      this.Date = model.Date;
      this.SendingCount = model.SendingCount;
    }
    #nullable disable

    [JsonProperty(Required = Required.Always)]
    public Guid Id { get; set; }

    [JsonProperty(Required = Required.AllowNull)]
    public string ExternalId { get; set; }

    [JsonProperty(Required = Required.Always)]
    public DateTimeOffset Date { get; set; }

    [JsonProperty(Required = Required.Always)]
    public uint SendingCount { get; set; }
    #nullable restore
  }
}
