/*
 * Sealed converter that builds mutable RawMeta objects from RawMetaValue data, with shared Default
 * and Flatten instances. The obsolete Instance and the parameterless constructor both use the
 * Flatten format.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CyroRex.Metadata.Serialization.Json
{
	public sealed class RawMetaJsonConverter : RawMetaJsonConverter<RawMeta>, IRawMetaSerializer
	{
		[Obsolete("Use Flatten instead.")]
		public static readonly RawMetaJsonConverter Instance = new(MetaJsonConverterFormat.Flatten);

		public static readonly RawMetaJsonConverter Default = new(MetaJsonConverterFormat.Default);

		public static readonly RawMetaJsonConverter Flatten = new(MetaJsonConverterFormat.Flatten);

		[Obsolete("Use constructor with parameter instead.")]
		public RawMetaJsonConverter()
			: this(MetaJsonConverterFormat.Flatten)
		{
		}

		public RawMetaJsonConverter(MetaJsonConverterFormat format)
			: base(format)
		{
		}

		/// <summary>
		/// Read entries are merged with existing data through MergeWith before the RawMeta is
		/// constructed.
		/// </summary>
		protected override RawMeta CreateMeta(Dictionary<string, RawMetaValue> data, ReadOnlyDictionary<string, RawMetaValue> existingData)
			=> new(data.MergeWith(existingData));
	}
}
