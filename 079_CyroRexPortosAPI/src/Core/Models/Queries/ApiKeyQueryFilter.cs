using System;
using CyroRex.NData;
using CyroRex.NData.Providers;

namespace CyroRex.Portos.API.Core.Models.Queries
{
    /// <summary>
    /// Specifies an ApiKey query filter.
    /// </summary>
    /// <seealso cref="CyroRex.NData.QueryFilter{CyroRex.Portos.API.Core.Models.ApiKey}" />
    /// <seealso cref="System.IEquatable{CyroRex.Portos.API.Core.Models.Queries.ApiKeyQueryFilter}" />
    public class ApiKeyQueryFilter : QueryFilter<ApiKey>, IEquatable<ApiKeyQueryFilter>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ApiKeyQueryFilter"/> class.
        /// </summary>
        public ApiKeyQueryFilter() : this(new NoOpQueryModelFilterOperationProvider())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApiKeyQueryFilter"/> class.
        /// </summary>
        /// <param name="operationProvider">The operation provider.</param>
        public ApiKeyQueryFilter(IQueryModelFilterOperationProvider operationProvider)
            : base(operationProvider)
        {
            // Each member filter is bound to its model property by expression. The name passed in
            // is the key used by the operation provider.
            Id = GetFilterFor<string>(nameof(Id), x => x.Id);
            // Both filters are built in the constructor, so Id and IsActive are never null on a
            // constructed filter.
            IsActive = GetFilterFor<bool>(nameof(IsActive), x => x.IsActive);
        }

        /// <summary>
        /// Gets the identifier filter.
        /// </summary>
        /// <value>
        /// The identifier filter.
        /// </value>
        public IQueryModelMemberFilter<ApiKey, string> Id { get; }

        /// <summary>
        /// Gets the active state filter.
        /// </summary>
        /// <value>
        /// The active state filter.
        /// </value>
        public IQueryModelMemberFilter<ApiKey, bool> IsActive { get; }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Any object that is not an ApiKeyQueryFilter, null included, compares as unequal.
            return (obj is ApiKeyQueryFilter other) && Equals(other);
        }

        /// <summary>
        /// Determines whether the specified <see cref="QueryFilter" />, is equal to this instance.
        /// </summary>
        /// <param name="other">The <see cref="QueryFilter" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="QueryFilter" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(QueryFilter<ApiKey> other)
        {
            // Routes the base-class comparison to the typed overload, so equality is the same
            // whichever overload is called.
            return (other is ApiKeyQueryFilter model) && Equals(model);
        }

        /// <summary>
        /// Determines whether the specified <see cref="ApiKeyQueryFilter" />, is equal to this instance.
        /// </summary>
        /// <param name="other">The <see cref="ApiKeyQueryFilter" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="ApiKeyQueryFilter" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(ApiKeyQueryFilter other)
        {
            // Equal when the Id and IsActive member filters are equal. Matching by reference is
            // the shortcut.
            return (other is not null)
                && (ReferenceEquals(this, other)
                || (Equals(Id, other.Id) && Equals(IsActive, other.IsActive))
                );
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode() => HashCode.Combine(Id, IsActive);
    }
}
