/*
 * Sealed converter that produces read-only ReadOnlyMeta objects from MetaValue data. It reuses the
 * MetaValue token mapping from its base and offers Default and Flatten instances.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CyroRex.Metadata.Serialization.Json
{
	public sealed class ReadOnlyMetaJsonConverter : MetaJsonConverter<ReadOnlyMeta>, IReadOnlyMetaSerializer
	{
		[Obsolete("Use Flatten instead.")]
		public static readonly ReadOnlyMetaJsonConverter Instance = new();

		public static readonly ReadOnlyMetaJsonConverter Default = new(MetaJsonConverterFormat.Default);

		public static readonly ReadOnlyMetaJsonConverter Flatten = new(MetaJsonConverterFormat.Flatten);

		[Obsolete("Use constructor with parameter instead.")]
		public ReadOnlyMetaJsonConverter()
			: this(MetaJsonConverterFormat.Flatten)
		{
		}

		public ReadOnlyMetaJsonConverter(MetaJsonConverterFormat format)
			: base(format)
		{
		}

		/// <summary>
		/// Read entries are merged with existing data before being wrapped in a ReadOnlyMeta.
		/// </summary>
		protected override ReadOnlyMeta CreateMeta(Dictionary<string, MetaValue> data, ReadOnlyDictionary<string, MetaValue> existingData)
			=> new(data.MergeWith(existingData));
	}
}
