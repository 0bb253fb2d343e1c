/*
 * Raw counterpart of the value mapping, where every value is text. On read, only string, null and
 * undefined tokens are accepted, so numbers and booleans throw NotSupportedException.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CyroRex.Metadata.Serialization.Json
{
	public abstract class RawMetaJsonConverter<TMeta> : MetaJsonConverter<TMeta, RawMetaValue>
		where TMeta : ReadOnlyMetaBase<RawMetaValue>, IReadOnlyMeta<RawMetaValue>
	{
		[Obsolete("Use constructor with parameter instead.")]
		public RawMetaJsonConverter()
		{
		}

		public RawMetaJsonConverter(MetaJsonConverterFormat format)
			: base(format)
		{
		}

		protected override RawMetaValue? CreateMetaValue(JToken value)
		{
			return value switch
			{
				null => RawMetaValue.Null,
				{ Type: JTokenType.Null } => RawMetaValue.Null,
				{ Type: JTokenType.Undefined } => default,
				{ Type: JTokenType.String } => value.ToObject<string>() is { } t ? new RawMetaValue(t) : RawMetaValue.Null,
				_ => throw new NotSupportedException($"JTokenType '{value.Type}' is not supported.")
			};
		}

		/// <summary>
		/// A present value is cast to string and wrapped in a JValue. A missing value becomes JSON
		/// null.
		/// </summary>
		protected override JToken CreateJToken(RawMetaValue? value)
			=> value is { } v ? new JValue((string)v) : JValue.CreateNull();
	}
}
