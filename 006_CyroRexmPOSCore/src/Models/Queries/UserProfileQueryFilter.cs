/*
 * Holds the filterable members of UserProfile (IsActive, Name and UserName), each obtained from
 * the base class by a member name and a selector. Equality and hashing are defined over those
 * three member filters.
 */
using System;
using CyroRex.NData;
using CyroRex.NData.Providers;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class UserProfileQueryFilter : QueryFilter<UserProfile>, IEquatable<UserProfileQueryFilter>
    {
        /// <summary>
        /// The parameterless constructor supplies a NoOpQueryModelFilterOperationProvider.
        /// </summary>
        public UserProfileQueryFilter() : this(new NoOpQueryModelFilterOperationProvider()) { }

        public UserProfileQueryFilter(IQueryModelFilterOperationProvider operationProvider) :
            base(operationProvider)
        {
            // Each member filter is created once here; the properties are get-only, so they cannot
            // be replaced later.
            IsActive = GetFilterFor<bool>("IsActive", x => x.IsActive);
            Name = GetFilterFor<string>("Name", x => x.Name);
            UserName = GetFilterFor<string>("UserName", x => x.UserName);
        }

        public IQueryModelMemberFilter<UserProfile, bool> IsActive { get; }
        public IQueryModelMemberFilter<UserProfile, string> Name { get; }
        public IQueryModelMemberFilter<UserProfile, string> UserName { get; }

        #region IEquatable

        /// <summary>
        /// Any object that is not a UserProfileQueryFilter becomes null through the as cast and
        /// compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as UserProfileQueryFilter);
        }

        public override bool Equals(QueryFilter<UserProfile> other)
        {
            return Equals(other as UserProfileQueryFilter);
        }

        public bool Equals(UserProfileQueryFilter other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;

            // The static Object.Equals counts two nulls as equal and otherwise calls the member
            // filter's own Equals, so the result depends on how those filters define equality.
            return Object.Equals(IsActive, other.IsActive)
                && Object.Equals(Name, other.Name)
                && Object.Equals(UserName, other.UserName);
        }

        #endregion

        #region Object
        
        public override int GetHashCode()
        {
            // unchecked lets the int seed wrap and the multiplications overflow without throwing.
            unchecked
            {
                var hashCode = (int) 2166136261;
                hashCode = (hashCode * 16777619) ^ IsActive?.GetHashCode() ?? 0;
                hashCode = (hashCode * 16777619) ^ Name?.GetHashCode() ?? 0;
                hashCode = (hashCode * 16777619) ^ UserName?.GetHashCode() ?? 0;
                return hashCode;
            }
        }
        #endregion
    }
}
