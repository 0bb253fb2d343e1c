/*
 * Maps a CLR property name to the JSON name a serializer uses for it by asking the serializer's
 * contract resolver for the type's object contract. This follows whatever naming strategy or
 * JsonProperty attribute the resolver applies, and it throws when there is no object contract or
 * no matching property.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WellaLio.API.Helpers;

internal static class JsonHelper
{
    public static string GetJsonPropertyName(JsonSerializer jsonSerializer, Type modelType, string modelPropertyName)
    {
        if (jsonSerializer is null)
            throw new ArgumentNullException(nameof(jsonSerializer));

        if (modelType is null)
            throw new ArgumentNullException(nameof(modelType));

        // A null resolver and a non-object contract, such as an array or primitive contract, both
        // end up here.
        if (jsonSerializer.ContractResolver?.ResolveContract(modelType) is not JsonObjectContract jsonObjectContract)
        {
            throw new InvalidOperationException($"Unable to resolve contract for '{modelType.FullName}'.");
        }

        // Matches the CLR name case-sensitively, e.g. PrinterName maps to printerName under a
        // camel-case resolver.
        JsonProperty jsonProperty = jsonObjectContract.Properties.FirstOrDefault(i => string.Equals(i.UnderlyingName, modelPropertyName, StringComparison.Ordinal));

        if (jsonProperty is null)
        {
            throw new KeyNotFoundException($"Unable to find JSON property name for property '{modelPropertyName}'.");
        }

        return jsonProperty.PropertyName;
    }
}
