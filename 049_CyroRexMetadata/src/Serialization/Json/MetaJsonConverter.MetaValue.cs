/*
 * Maps between MetaValue and Newtonsoft JSON tokens for converters whose values are MetaValue,
 * leaving TMeta open for subclasses. Each supported MetaValueType pairs with a JSON primitive, and
 * any other kind throws NotSupportedException in either direction.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CyroRex.Metadata.Serialization.Json
{
	public abstract class MetaJsonConverter<TMeta> : MetaJsonConverter<TMeta, MetaValue>
		where TMeta : ReadOnlyMetaBase<MetaValue>, IReadOnlyMeta<MetaValue>
	{
		[Obsolete("Use constructor with parameter instead.")]
		protected MetaJsonConverter()
		{
		}

		protected MetaJsonConverter(MetaJsonConverterFormat format)
			: base(format)
		{
		}

		protected override JToken CreateJToken(MetaValue? value)
		{
			// A null reference and a value of type Null both become JSON null. Integers are
			// written as Int64 and decimals as decimal, so for example a value of 3 becomes the
			// JSON integer 3.
			return value switch
			{
				null => JValue.CreateNull(),
				{ Type: MetaValueType.Null } => JValue.CreateNull(),
				{ Type: MetaValueType.Boolean } => new JValue(value.Value.ToBoolean()),
				{ Type: MetaValueType.Integer } => new JValue(value.Value.ToInt64()),
				{ Type: MetaValueType.Decimal } => new JValue(value.Value.ToDecimal()),
				{ Type: MetaValueType.String } => JValue.CreateString(value.Value.ToString()),
				_ => throw new NotSupportedException()
			};
		}

		protected override MetaValue? CreateMetaValue(JToken value)
		{
			// Integer tokens are read as long and Float tokens as decimal. Arrays, objects and
			// other token kinds reach the final arm and throw.
			return value switch
			{
				null => MetaValue.Null,
				{ Type: JTokenType.Null } => MetaValue.Null,
				{ Type: JTokenType.Undefined } => default,
				{ Type: JTokenType.Boolean } => new MetaValue(value.ToObject<bool>()),
				{ Type: JTokenType.Integer } => new MetaValue(value.ToObject<long>()),
				{ Type: JTokenType.Float } => new MetaValue(value.ToObject<decimal>()),
				{ Type: JTokenType.String } => value.ToObject<string>() is { } t ? new MetaValue(t) : MetaValue.Null,
				_ => throw new NotSupportedException($"JTokenType '{value.Type}' is not supported.")
			};
		}
	}
}
