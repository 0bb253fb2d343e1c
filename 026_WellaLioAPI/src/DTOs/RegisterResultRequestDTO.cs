/*
 * Abstract base for the request part of a registration result. It copies the identifier, the
 * optional external id, the date and the sending count from the domain model, and rejects a null
 * model.
 */
using Newtonsoft.Json;
using System;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public abstract class RegisterResultRequestDTO
{
    protected RegisterResultRequestDTO()
    {

    }

    protected RegisterResultRequestDTO(RegisterResultRequest model)
    {
        if (model == null) throw new ArgumentNullException(nameof(model));

        Id = model.Id;
        ExternalId = model.ExternalId;
        Date = model.Date;
        SendingCount = model.SendingCount;
    }

    /// <summary>
    /// Id, Date and SendingCount are Required.Always, so JSON missing any of them fails to
    /// deserialize. ExternalId may be null.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    public Guid Id { get; set; }

    [JsonProperty(Required = Required.AllowNull)]
    public string ExternalId { get; set; }

    [JsonProperty(Required = Required.Always)]
    public DateTimeOffset Date { get; set; }

    [JsonProperty(Required = Required.Always)]
    public uint SendingCount { get; set; }
}
