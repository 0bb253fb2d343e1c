/*
 * Immutable record pairing a filter type with a model type and the per-member definitions that
 * describe it. Both types and the definition sequence are required, and each is rejected with
 * ArgumentNullException when null.
 */
using System;
using System.Collections.Generic;
using CyroRex.Collections.Extensions;
using CyroRex.NData.Extensions;
using CyroRex.NData.Providers;

namespace CyroRex.NData.Edm.Mapping
{
    public sealed class NDataEdmQueryFilterDefinition
    {
        public NDataEdmQueryFilterDefinition(
            Type filterType,
            Type modelType,
            IEnumerable<NDataEdmQueryModelFilterDefinition> definitions)
        {
            this.FilterType = filterType ?? throw new ArgumentNullException(nameof(filterType));
            this.ModelType = modelType ?? throw new ArgumentNullException(nameof(modelType));

            if (definitions == null) { throw new ArgumentNullException(nameof(definitions)); }

            // An empty definitions sequence is allowed and yields a record with no elements.
            this.Elements = definitions.ToReadOnlyCollection();
        }

        public Type FilterType { get; }

        public Type ModelType { get; }

        public IReadOnlyCollection<NDataEdmQueryModelFilterDefinition> Elements { get; }
    }
}
