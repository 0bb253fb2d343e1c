/*
 * Wraps the drawer-open flag from an OpenDrawerResult. Required.AllowNull means the Opened member
 * must be present in JSON, but its value may be null.
 */
using System;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs;

public sealed class OpenDrawerResultDTO
{
    public OpenDrawerResultDTO()
    {
    }

    public OpenDrawerResultDTO(OpenDrawerResult result)
    {
        if (result is null)
            throw new ArgumentNullException(nameof(result));

        Opened = result.Opened;
    }

    /// <summary>
    /// The null state is kept apart from false.
    /// </summary>
    [JsonProperty(Required = Required.AllowNull)]
    public bool? Opened { get; set; }
}
