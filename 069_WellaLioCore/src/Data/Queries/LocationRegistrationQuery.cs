/*
 * Pairs a LocationRegistrationFilter with a Pagination to form a query, defaulting to
 * Pagination.All when no paging is given. The filter reference is stored as passed and cannot be
 * replaced, while Pagination stays settable through Query. Equality and hashing cover both the
 * filter and the paging, DeepClone copies the filter, and ToRegistrationQuery turns the query into
 * a general RegistrationQuery built from a cloned RegistrationFilter.
 */
using System;
using Adapters;
using WellaLio.Core.Extensions;

namespace WellaLio.Core.Data.Queries
{
    public sealed class LocationRegistrationQuery : Query<LocationRegistrationFilter>, IEquatable<LocationRegistrationQuery>, IDeepCloneable<LocationRegistrationQuery>
    {
        #region Fields

        private readonly LocationRegistrationFilter filterField;

        #endregion

        #region Constructors

        public LocationRegistrationQuery()
            : this(new LocationRegistrationFilter())
        {
        }

        public LocationRegistrationQuery(LocationRegistrationFilter filter)
            : this(filter, Pagination.All)
        {
        }

        public LocationRegistrationQuery(LocationRegistrationFilter filter, Pagination pagination)
        {
            Pagination = pagination;
            // The filter is kept by reference, so later changes made through the caller's instance
            // show up in this query; a null filter throws.
            filterField = filter ?? throw new ArgumentNullException(nameof(filter));
        }

        #endregion

        #region Public properties

        public override LocationRegistrationFilter Filter
        {
            get { return filterField; }
        }

        #endregion

        #region Public methods

        public override int GetHashCode()
        {
            return new HashCodeBuilder(Array.Empty<object>())
                .Mix(filterField)
                .Mix(Pagination)
                .ToHashCode();
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as LocationRegistrationQuery);
        }

        public bool Equals(LocationRegistrationQuery other)
        {
            return Equals(this, other);
        }

        public static bool Equals(LocationRegistrationQuery first, LocationRegistrationQuery second)
        {
            if (first == second)
                return true;

            if (first == null || second == null)
                return false;

            return LocationRegistrationFilter.Equals(first.Filter, second.Filter) && Pagination.Equals(first.Pagination, second.Pagination);
        }

        public LocationRegistrationQuery DeepClone()
        {
            // Pagination is a struct, so passing it copies it; only the filter needs an explicit
            // clone.
            return new LocationRegistrationQuery(Filter.DeepClone(), Pagination);
        }

        object IDeepCloneable.DeepClone()
        {
            return this.DeepClone();
        }

        public RegistrationQuery ToRegistrationQuery()
        {
            // The filter passed on is a clone of the inner filter, so it keeps Type set to
            // Location.
            return new RegistrationQuery(Filter.ToRegistrationFilter(), Pagination);
        }
        #endregion
    }
}
