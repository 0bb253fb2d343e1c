/*
 * Filter over User records with member filters for IsActive, Name and UserName, each built in the
 * constructor by GetFilterFor from a member name and a matching lambda. Two filters are equal when
 * all three member filters are equal, and the hash combines the same three. Explicit conversions
 * to and from UserProfileQueryFilter create a new filter of the other type. They then add the
 * operations of each member filter to its counterpart, so filters built for profile queries can be
 * applied to User queries.
 */
using System;
using System.Linq.Expressions;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.NData;
using CyroRex.NData.Providers;

namespace CyroRex.mPOS.Core.Interfaces.Repositories.Queries
{
    public class UserQueryFilter : QueryFilter<User>, IEquatable<UserQueryFilter>
    {
        /// <summary>
        /// Without a provider argument the no-op operation provider is used, and both conversion
        /// operators build their result this way.
        /// </summary>
        public UserQueryFilter()
            : this(new NoOpQueryModelFilterOperationProvider())
        {
        }

        public UserQueryFilter(IQueryModelFilterOperationProvider operationProvider)
            : base(operationProvider)
        {
            IsActive = GetFilterFor("IsActive", (Expression<Func<User, bool>>)(x => x.IsActive));
            Name = GetFilterFor("Name", (Expression<Func<User, string>>)(x => x.Name));
            UserName = GetFilterFor("UserName", (Expression<Func<User, string>>)(x => x.UserName));
        }

        public IQueryModelMemberFilter<User, bool> IsActive { get; }
        public IQueryModelMemberFilter<User, string> Name { get; }
        public IQueryModelMemberFilter<User, string> UserName { get; }

        /// <summary>
        /// Both overrides funnel into the typed Equals, so any argument that is not a
        /// UserQueryFilter yields false.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as UserQueryFilter);
        }

        public override bool Equals(QueryFilter<User> other)
        {
            return Equals(other as UserQueryFilter);
        }

        public bool Equals(UserQueryFilter other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return object.Equals(IsActive, other.IsActive)
                && object.Equals(Name, other.Name)
                && object.Equals(UserName, other.UserName);
        }

        public override int GetHashCode()
        {
            // Unchecked arithmetic lets the multiply-and-xor steps wrap on overflow instead of
            // throwing.
            unchecked
            {
                int hash = (int)2166136261;

                hash = hash * 16777619 ^ IsActive?.GetHashCode() ?? 0;
                hash = hash * 16777619 ^ Name?.GetHashCode() ?? 0;
                hash = hash * 16777619 ^ UserName?.GetHashCode() ?? 0;

                return hash;
            }
        }

        public static explicit operator UserQueryFilter(UserProfileQueryFilter filter)
        {
            if (filter is null)
            {
                throw new ArgumentNullException(nameof(filter));
            }

            // AddOperations is reached through the IQueryModelFilter<T> view of each member
            // filter, and each source member's operations are added to the matching member of this
            // new filter.
            UserQueryFilter newFilter = new UserQueryFilter();

            ((IQueryModelFilter<bool>)newFilter.IsActive).AddOperations((IQueryModelFilter<bool>)filter.IsActive);
            ((IQueryModelFilter<string>)newFilter.Name).AddOperations((IQueryModelFilter<string>)filter.Name);
            ((IQueryModelFilter<string>)newFilter.UserName).AddOperations((IQueryModelFilter<string>)filter.UserName);

            return newFilter;
        }

        public static explicit operator UserProfileQueryFilter(UserQueryFilter filter)
        {
            UserProfileQueryFilter newFilter = new UserProfileQueryFilter();

            ((IQueryModelFilter<bool>)newFilter.IsActive).AddOperations((IQueryModelFilter<bool>)filter.IsActive);
            ((IQueryModelFilter<string>)newFilter.Name).AddOperations((IQueryModelFilter<string>)filter.Name);
            ((IQueryModelFilter<string>)newFilter.UserName).AddOperations((IQueryModelFilter<string>)filter.UserName);

            return newFilter;
        }
    }
}
