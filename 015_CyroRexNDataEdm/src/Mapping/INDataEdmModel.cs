/*
 * Keeps a read-only set of filter definitions and answers lookups by filter type. A filter type
 * counts as contained exactly when the lookup finds a definition for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Collections.Extensions;
using CyroRex.NData.Providers;

namespace CyroRex.NData.Edm.Mapping
{
    internal class NDataQueryModelFilterMapping
    {
        public Type FilterType { get; }

        public string QueryName { get; }

        public string FilterName { get; }
    }

    internal class NDataEdmModel : INDataEdmModel
    {
        private readonly IReadOnlyCollection<NDataEdmQueryFilterDefinition> filters;

        public NDataEdmModel(IEnumerable<NDataEdmQueryFilterDefinition> filters)
        {
            if (filters == null) { throw new ArgumentNullException(nameof(filters)); }

            // An empty sequence is accepted and gives a model with no definitions.
            this.filters = filters.ToReadOnlyCollection();
        }

        public IEnumerable<NDataEdmQueryFilterDefinition> Filters { get => filters; }


        public bool ContainsFilterDefinition(Type filterType)
        {
            // Reuses the lookup so both methods follow the same exact-type rule.
            return FindFilterDefinition(filterType) != null;
        }

        public NDataEdmQueryFilterDefinition FindFilterDefinition(Type filterType)
        {
            // Types are compared with ==, so a base or derived type of a registered filter is not
            // found, and with duplicates the first one in input order wins; a null filterType
            // finds nothing because each definition rejects a null FilterType.
            return filters.FirstOrDefault(i => i.FilterType == filterType);
        }
    }
}
