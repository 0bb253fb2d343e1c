using System;
using CyroRex.Configuration.Serializers;

namespace CyroRex.Configuration.Providers
{
    /// <summary>
    /// Provides base implementation for a meta provider.
    /// </summary>
    public abstract class MetaProvider : IMetaProvider
    {
        /// <summary>
        /// Initializes a new instance of <see cref="MetaProvider"/> class.
        /// </summary>
        /// <param name="serializer">A serializer.</param>
        public MetaProvider(IMetaSerializer serializer)
        {
            // Null is rejected here so derived providers can use Serializer without a check.
            Serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
        }

        /// <summary>
        /// Gets a meta data serializer.
        /// </summary>
        protected IMetaSerializer Serializer { get; }

        /// <inheritdoc/>
        public abstract IMeta Load();
    }
}
