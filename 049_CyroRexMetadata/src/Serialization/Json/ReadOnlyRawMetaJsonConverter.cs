/*
 * Sealed converter that produces read-only ReadOnlyRawMeta objects from string-only RawMetaValue
 * data. Its format comes from the constructor, and shared Default and Flatten instances are
 * provided.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CyroRex.Metadata.Serialization.Json
{
	public sealed class ReadOnlyRawMetaJsonConverter : RawMetaJsonConverter<ReadOnlyRawMeta>, IReadOnlyRawMetaSerializer
	{
		[Obsolete("Use Flatten instead.")]
		public static readonly ReadOnlyRawMetaJsonConverter Instance = new();

		public static readonly ReadOnlyRawMetaJsonConverter Default = new(MetaJsonConverterFormat.Default);

		public static readonly ReadOnlyRawMetaJsonConverter Flatten = new(MetaJsonConverterFormat.Flatten);

		[Obsolete("Use constructor with parameter instead.")]
		public ReadOnlyRawMetaJsonConverter()
			: this(MetaJsonConverterFormat.Flatten)
		{
		}

		public ReadOnlyRawMetaJsonConverter(MetaJsonConverterFormat format)
			: base(format)
		{
		}

		/// <summary>
		/// Read entries are combined with existing data through MergeWith before the
		/// ReadOnlyRawMeta is built.
		/// </summary>
		protected override ReadOnlyRawMeta CreateMeta(Dictionary<string, RawMetaValue> data, ReadOnlyDictionary<string, RawMetaValue> existingData)
			=> new(data.MergeWith(existingData));
	}
}
