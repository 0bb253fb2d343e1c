/*
 * Looks up the JSON name that a serializer's contract resolver gives a CLR property, so renames
 * from attributes or naming strategies are respected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace WellaLio.API.Helpers
{
	internal static class JsonHelper
	{
		/// <summary>
		/// Resolves the object contract for modelType and returns the serialized name of the
		/// property whose CLR name matches exactly.
		/// </summary>
		public static string GetJsonPropertyName(JsonSerializer jsonSerializer, Type modelType, string modelPropertyName)
		{
			if (jsonSerializer == null)
			{
				throw new ArgumentNullException(nameof(jsonSerializer));
			}

			if (modelType == null)
			{
				throw new ArgumentNullException(nameof(modelType));
			}

			// A missing resolver or a contract that is not an object contract (e.g. a primitive or
			// an array type) throws InvalidOperationException.
			if (jsonSerializer.ContractResolver?.ResolveContract(modelType) is not JsonObjectContract jsonObjectContract)
			{
				throw new InvalidOperationException($"Unable to resolve contract for '{modelType.FullName}'.");
			}

			// Ordinal, case-sensitive match on the CLR name; "printerName" would not match
			// "PrinterName".
			var jsonProperty = jsonObjectContract.Properties.FirstOrDefault(i => string.Equals(i.UnderlyingName, modelPropertyName, StringComparison.Ordinal));

			if (jsonProperty == null)
			{
				// Also reached when modelPropertyName is null.
				throw new KeyNotFoundException($"Unable to find JSON property name for property '{modelPropertyName}'.");
			}

			return jsonProperty.PropertyName;
		}
	}
}
