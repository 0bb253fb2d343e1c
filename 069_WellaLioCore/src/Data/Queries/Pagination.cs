/*
 * Holds a skip value and an optional take value for paging, checked to be non-negative, and
 * applies them either to a sequence or to a total count. A null take means no limit, so the
 * default value, exposed as All, skips nothing and takes everything. Equality, hashing and the
 * operators compare Skip and Take.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Adapters;

namespace WellaLio.Core.Data.Queries
{
    public struct Pagination : IEquatable<Pagination>
    {
        #region Fields

        private readonly int skipField;
        private readonly int? takeField;
        /// <summary>
        /// Never assigned, so it keeps the struct default: skip 0 and no take.
        /// </summary>
        private static readonly Pagination s_all;

        #endregion

        #region Constructors

        /// <summary>
        /// The int? cast picks the nullable overload; without it the call would bind to this same
        /// constructor.
        /// </summary>
        public Pagination(int skip, int take)
            : this(skip, (int?)take)
        {
        }

        public Pagination(int skip, int? take)
        {
            if (skip < 0)
                throw new ArgumentOutOfRangeException(nameof(skip));

            if (take.HasValue && take.Value < 0)
                throw new ArgumentOutOfRangeException(nameof(take));

            skipField = skip;
            takeField = take;
        }
        #endregion

        #region Public properties

        public int Skip
        {
            get { return skipField; }
        }

        public int? Take
        {
            get { return takeField; }
        }

        public static Pagination All
        {
            get { return s_all; }
        }

        #endregion

        #region Public methods

        public override int GetHashCode()
        {
            return new HashCodeBuilder(new object[] { Skip, Take })
                .ToHashCode();
        }

        public override bool Equals(object obj)
        {
            return obj is Pagination && this.Equals((Pagination)obj);
        }

        public bool Equals(Pagination other)
        {
            return Equals(this, other);
        }

        public static bool Equals(Pagination x, Pagination y)
        {
            return x.Skip == y.Skip && x.Take == y.Take;
        }

        public static bool operator ==(Pagination x, Pagination y)
        {
            return Equals(x, y);
        }

        public static bool operator !=(Pagination x, Pagination y)
        {
            return !Equals(x, y);
        }

        public override string ToString()
        {
            if (!Take.HasValue)
                return $"not use pagination: Skip = {Skip}";
            return $"Skip = {Skip}, Take = {Take}";
        }

        public IEnumerable<T> ApplyTo<T>(IEnumerable<T> collection)
        {
            if (collection == null)
                throw new ArgumentNullException(nameof(collection));

            // Skip and Take are added only when they change the result, and both stay lazy until
            // the sequence is enumerated.
            if (Skip != 0)
            {
                collection = collection.Skip(Skip);
            }

            if (Take.HasValue)
            {
                collection = collection.Take(Take.Value);
            }

            return collection;
        }

        public int ApplyTo(int totalCount)
        {
            // Counts the items a page would hold: total 25, skip 20, take 10 gives max(5, 0) = 5,
            // then min(5, 10) = 5; total 10 with skip 20 clamps to 0, and with no take the
            // remainder is returned as is.
            var result = Math.Max(totalCount - Skip, 0);

            var take = Take;
            if (!take.HasValue)
                return result;
            return Math.Min(result, take.Value);
        }

        #endregion
    }
}
