/*
 * Abstract base for providers. It requires a serializer, rejecting null at construction, and
 * subclasses use that serializer when they implement Load.
 */
using System;
using CyroRex.Metadata.Serialization;

namespace CyroRex.Metadata.Providers
{
	public abstract class MetaProvider : IMetaProvider<IMeta, MetaValue>
	{
		public MetaProvider(IMetaSerializer serializer)
		{
			Serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
		}

		protected IMetaSerializer Serializer { get; }

		public abstract IMeta Load();
	}
}
