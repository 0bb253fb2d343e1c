/*
 * Defines the filter for user profile queries. The constructor takes five member filters from
 * GetFilterFor, two boolean and three string, and exposes them as get-only properties. Equality
 * compares those five members in turn, and the hash mixes the same five in the same order.
 */
using System;
using CyroRex.NData;
using CyroRex.NData.Providers;

namespace CyroRex.Portos.Core.Models.Queries
{
    /// <summary>
    /// Represents a query filter for <see cref="UserProfile"/>.
    /// </summary>
    public class UserProfileQueryFilter : QueryFilter<UserProfile>, IEquatable<UserProfileQueryFilter>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserProfileQueryFilter"/> class.
        /// </summary>
        public UserProfileQueryFilter() : this(new NoOpQueryModelFilterOperationProvider())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserProfileQueryFilter"/> class.
        /// </summary> 
        public UserProfileQueryFilter(IQueryModelFilterOperationProvider operationProvider) : base(operationProvider)
        {
            // Each member is created from a name and a selector. Because nameof supplies the name,
            // it follows a property rename, and that name is the one the base receives.
            IsActive = GetFilterFor<bool>(nameof(IsActive), x => x.IsActive);
            IsVirtual = GetFilterFor<bool>(nameof(IsVirtual), x => x.IsVirtual);
            Name = GetFilterFor<string>(nameof(Name), x => x.Name);
            UserName = GetFilterFor<string>(nameof(UserName), x => x.UserName);
            FeatureName = GetFilterFor<string>(nameof(FeatureName), x => x.FeatureName);
        }

        public IQueryModelMemberFilter<UserProfile, bool> IsActive { get; }

        public IQueryModelMemberFilter<UserProfile, bool> IsVirtual { get; }

        public IQueryModelMemberFilter<UserProfile, string> Name { get; }

        public IQueryModelMemberFilter<UserProfile, string> UserName { get; }

        public IQueryModelMemberFilter<UserProfile, string> FeatureName { get; }

        /// <summary>
        /// Non-UserProfileQueryFilter objects become null through as and so compare unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as UserProfileQueryFilter);
        }

        /// <summary>
        /// Sends base-typed comparisons to the typed overload below.
        /// </summary>
        public override bool Equals(QueryFilter<UserProfile> other)
        {
            return Equals(other as UserProfileQueryFilter);
        }

        public bool Equals(UserProfileQueryFilter other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Uses static object.Equals per member, so two null members count as equal and
            // otherwise the member filter's own Equals decides.
            return Equals(IsActive, other.IsActive)
                && Equals(IsVirtual, other.IsVirtual)
                && Equals(Name, other.Name)
                && Equals(UserName, other.UserName)
                && Equals(FeatureName, other.FeatureName);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Starts from a fixed seed. For each member it multiplies by a fixed constant and
                // XORs in that member's hash. The unchecked block lets the multiplication wrap on
                // overflow and lets the out-of-range constant be cast to int.
                var hashCode = (int)2166136261;
                hashCode = (hashCode * 16777619) ^ IsActive?.GetHashCode() ?? 0;
                hashCode = (hashCode * 16777619) ^ IsVirtual?.GetHashCode() ?? 0;
                hashCode = (hashCode * 16777619) ^ Name?.GetHashCode() ?? 0;
                hashCode = (hashCode * 16777619) ^ UserName?.GetHashCode() ?? 0;
                hashCode = (hashCode * 16777619) ^ FeatureName?.GetHashCode() ?? 0;

                return hashCode;
            }
        }
    }
}
