using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Portos.Notifications
{
    public interface ITypeMappingProvider
    {
        /// <summary>
        /// Returns the mapping of the resource, or <see langword="null"/> when there is none.
        /// </summary>
        ResourceTypeMapping FindByResourceName(string resourceName);
    }

    public sealed class ResourceTypeMappingProvider : ITypeMappingProvider
    {
        private readonly IReadOnlyList<ResourceTypeMapping> mappings;

        public ResourceTypeMappingProvider(IEnumerable<ResourceTypeMapping> mappings)
        {
            // Copied, so mappings added to the options later are not seen.
            this.mappings = (mappings ?? throw new ArgumentNullException(nameof(mappings))).ToList();
        }

        public ResourceTypeMapping FindByResourceName(string resourceName)
        {
            return this.mappings.FirstOrDefault(i => string.Equals(i.ResourceName, resourceName, StringComparison.Ordinal));
        }
    }
}
