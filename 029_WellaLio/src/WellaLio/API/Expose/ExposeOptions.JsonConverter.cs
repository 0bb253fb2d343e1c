/*
 * Reads and writes ExposeOptions through ExposeOptionsDto. A JSON null reads as null, a read DTO
 * becomes the backing store of new options, and writing serializes a deep clone of the backing
 * DTO.
 */
using System;

using Newtonsoft.Json;

namespace WellaLio.API.Expose;

public sealed class ExposeOptionsJsonConverter : JsonConverter<ExposeOptions>
{
    public override ExposeOptions ReadJson(JsonReader reader, Type objectType, ExposeOptions existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        var dto = serializer.Deserialize<ExposeOptionsDto>(reader);
        if (dto is null)
        {
            return null;
        }
        
        return new ExposeOptions(dto);
    }

    public override void WriteJson(JsonWriter writer, ExposeOptions value, JsonSerializer serializer)
    {
        var dto = value?.ToExposeOptionsDto();
        serializer.Serialize(writer, dto);
    }
}
