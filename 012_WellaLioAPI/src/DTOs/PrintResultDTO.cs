/*
 * Wraps the printed flag from a PrintResult. Because serialization is opt-in, Printed is the only
 * JSON member, and it must be present but may be null.
 */
using System;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs;
[JsonObject(MemberSerialization.OptIn)]

public sealed class PrintResultDTO
{
    public PrintResultDTO()
    {
    }

    public PrintResultDTO(PrintResult printResult)
    {
        if (printResult is null)
            throw new ArgumentNullException(nameof(printResult));

        Printed = printResult.Printed;
    }

    [JsonProperty(Required = Required.AllowNull)]
    public bool? Printed { get; set; }
}
