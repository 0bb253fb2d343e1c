/*
 * Abstract base for the response part of a registration result, carrying only the process date,
 * which JSON input must always contain.
 */
using Newtonsoft.Json;
using System;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public abstract class RegisterResultResponseDTO
{
    protected RegisterResultResponseDTO()
    {

    }

    protected RegisterResultResponseDTO(RegisterResultResponse model)
    {
        if (model == null) throw new ArgumentNullException(nameof(model));

        ProcessDate = model.ProcessDate;
    }

    [JsonProperty(Required = Required.Always)]
    public DateTimeOffset ProcessDate { get; set; }
}
