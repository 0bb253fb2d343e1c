/*
 * Sealed JSON converter that builds mutable Meta objects from MetaValue data. The format is fixed
 * per instance, and shared Default and Flatten instances are provided.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CyroRex.Metadata.Serialization.Json
{
	public sealed class MetaJsonConverter : MetaJsonConverter<Meta>, IMetaSerializer
	{
		/// <summary>
		/// This obsolete alias is built with the Flatten format, but it is a separate object from
		/// Flatten.
		/// </summary>
		[Obsolete("Use Flatten instead.")]
		public static readonly MetaJsonConverter Instance = new(MetaJsonConverterFormat.Flatten);

		public static readonly MetaJsonConverter Default = new(MetaJsonConverterFormat.Default);

		public static readonly MetaJsonConverter Flatten = new(MetaJsonConverterFormat.Flatten);

		[Obsolete("Use constructor with parameter instead.")]
		public MetaJsonConverter()
			: this(MetaJsonConverterFormat.Flatten)
		{
		}

		public MetaJsonConverter(MetaJsonConverterFormat format)
			: base(format)
		{
		}

		/// <summary>
		/// Newly read entries are combined with existing data through MergeWith before the Meta is
		/// built.
		/// </summary>
		protected override Meta CreateMeta(Dictionary<string, MetaValue> data, ReadOnlyDictionary<string, MetaValue> existingData)
			=> new(data.MergeWith(existingData));
	}
}
