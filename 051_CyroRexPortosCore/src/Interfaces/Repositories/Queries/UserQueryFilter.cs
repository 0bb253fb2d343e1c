/*
 * Typed User filter with five member filters, each registered with the base class by a string key
 * and a property selector. Equality and hashing are built from these five filters. Explicit
 * conversions copy their operations to and from the profile filter model in Models.Queries. The
 * parameterless constructor uses a no-op operation provider.
 */
using System;
using System.Linq.Expressions;
using CyroRex.NData;
using CyroRex.NData.Providers;
using CyroRex.Portos.Core.Models;
using MODELS = CyroRex.Portos.Core.Models.Queries;

namespace CyroRex.Portos.Core.Interfaces.Repositories.Queries
{
    public class UserQueryFilter : QueryFilter<User>, IEquatable<UserQueryFilter>
    {
        public UserQueryFilter()
            : this(new NoOpQueryModelFilterOperationProvider())
        {
        }

        public UserQueryFilter(IQueryModelFilterOperationProvider operationProvider)
            : base(operationProvider)
        {
            // Any member added here must also be added to Equals, GetHashCode and both
            // conversions, or it is left out of them.
            IsActive = GetFilterFor<bool>("IsActive", x => x.IsActive);
            IsVirtual = GetFilterFor<bool>("IsVirtual", x => x.IsVirtual);
            Name = GetFilterFor<string>("Name", i => i.Name);
            UserName = GetFilterFor<string>("UserName", i => i.UserName);
            FeatureName = GetFilterFor<string>("FeatureName", i => i.FeatureName);
        }

        public IQueryModelMemberFilter<User, bool> IsActive { get; }

        public IQueryModelMemberFilter<User, bool> IsVirtual { get; }

        public IQueryModelMemberFilter<User, string> Name { get; }
        public IQueryModelMemberFilter<User, string> UserName { get; }
        public IQueryModelMemberFilter<User, string> FeatureName { get; }

        /// <summary>
        /// Both overrides funnel into the typed Equals, so an object or base
        /// QueryFilter&lt;User&gt; that is not a UserQueryFilter compares false.
        /// </summary>
        public override bool Equals(object? obj)
        {
            return Equals(obj as UserQueryFilter);
        }

        public override bool Equals(QueryFilter<User>? other)
        {
            return Equals(other as UserQueryFilter);
        }

        public bool Equals(UserQueryFilter? other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // These are calls to static object.Equals, which handles null members and defers to
            // each member filter's own Equals.
            return Equals(IsActive, other.IsActive)
                && Equals(IsVirtual, other.IsVirtual)
                && Equals(Name, other.Name)
                && Equals(UserName, other.UserName)
                && Equals(FeatureName, other.FeatureName);
        }

        public override int GetHashCode()
        {
            // Unchecked lets the repeated multiplications wrap on overflow instead of throwing.
            unchecked
            {
                int hashCode = -2128831035;
                // If a member were null, ?. would make the whole expression null and ?? would set
                // hashCode to 0 before the next member is mixed in.
                hashCode = ((hashCode * 16777619) ^ IsActive?.GetHashCode()) ?? 0;
                hashCode = ((hashCode * 16777619) ^ IsVirtual?.GetHashCode()) ?? 0;
                hashCode = ((hashCode * 16777619) ^ Name?.GetHashCode()) ?? 0;
                hashCode = ((hashCode * 16777619) ^ UserName?.GetHashCode()) ?? 0;
                hashCode = ((hashCode * 16777619) ^ FeatureName?.GetHashCode()) ?? 0;
                return hashCode;
            }
        }

        /// <summary>
        /// Builds a fresh filter with the no-op provider and appends each source member's
        /// operations to the matching member.
        /// </summary>
        public static explicit operator UserQueryFilter(MODELS.UserProfileQueryFilter filter)
        {
            if (filter is null)
            {
                throw new ArgumentNullException(nameof(filter));
            }

            var queryFilter = new UserQueryFilter();
            queryFilter.IsActive.AddOperations(filter.IsActive);
            queryFilter.IsVirtual.AddOperations(filter.IsVirtual);
            queryFilter.Name.AddOperations(filter.Name);
            queryFilter.UserName.AddOperations(filter.UserName);
            queryFilter.FeatureName.AddOperations(filter.FeatureName);

            return queryFilter;
        }

        /// <summary>
        /// There is no null check here, so a null argument fails at the first member access.
        /// </summary>
        public static explicit operator MODELS.UserProfileQueryFilter(UserQueryFilter filter)
        {
            var queryFilter = new MODELS.UserProfileQueryFilter();
            queryFilter.IsActive.AddOperations(filter.IsActive);
            queryFilter.IsVirtual.AddOperations(filter.IsVirtual);
            queryFilter.Name.AddOperations(filter.Name);
            queryFilter.UserName.AddOperations(filter.UserName);
            queryFilter.FeatureName.AddOperations(filter.FeatureName);

            return queryFilter;
        }
    }
}
