using System;
using System.Collections.Generic;
using CyroRex.Collections.Extensions;
using CyroRex.NData.Extensions;
using CyroRex.NData.Providers;

namespace CyroRex.NData.Edm.Mapping
{
    public sealed class NDataEdmQueryModelFilterRestrictionDefinition
    {
        public NDataEdmQueryModelFilterRestrictionDefinition()
        {
        }
    }

    /// <summary>
    /// Describes how one request key binds to a filter member. The flags below are set only from
    /// within this library.
    /// </summary>
    public sealed class NDataEdmQueryModelFilterDefinition
    {
        internal NDataEdmQueryModelFilterDefinition(
            string queryKey,
            string filterName,
            Type valueType)
            : this(queryKey, filterName, valueType, new NDataEdmQueryModelFilterRestrictionDefinition[] { })
        { }

        internal NDataEdmQueryModelFilterDefinition(
            string queryKey, 
            string filterName, 
            Type valueType,
            IEnumerable<NDataEdmQueryModelFilterRestrictionDefinition> restrictions)
        {
            // Key, name and type are not validated and may be null.
            this.QueryKey = queryKey;
            this.FilterName = filterName;
            this.ValueType = valueType;

            if (restrictions == null) { throw new ArgumentNullException(nameof(restrictions)); }

            // The restriction list is snapshotted at construction, and the two-argument
            // constructor passes an empty one.
            this.Restrictions = restrictions.ToReadOnlyCollection();
        }

        /// <summary>
        /// The key to be used.
        /// </summary>
        public string QueryKey { get; }

        /// <summary>
        /// The target filter name.
        /// </summary>
        public string FilterName { get; }

        /// <summary>
        /// The value type.
        /// </summary>
        public Type ValueType { get; }

        /// <summary>
        /// Gets/sets the default operation.
        /// </summary>
        public string DefaultOperationName { get; internal set; }

        /// <summary>
        /// Serialization services enable multi value.
        /// </summary>
        public bool AllowsMultiValue { get; internal set; }

        /// <summary>
        /// Serialization services allow NData operations.
        /// </summary>
        public bool AllowsNData { get; internal set; }

        /// <summary>
        /// Serialization services allow multi value for NData operations.
        /// </summary>
        public bool AllowsMultiValueNData { get; internal set; }

        public IReadOnlyList<NDataEdmQueryModelFilterRestrictionDefinition> Restrictions { get; }
    }
}
