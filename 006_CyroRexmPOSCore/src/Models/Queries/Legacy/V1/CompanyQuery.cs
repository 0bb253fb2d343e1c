/*
 * Filters Company records by activity in two ways: Filter tests one object in memory, and the
 * explicit conversion turns the query into a CompanyQueryFilter for the newer query model. Equals
 * and GetHashCode both use the single ActiveOnly setting.
 */
using System;
using CyroRex.Data;
using CyroRex.NData;
using CyroRex.NData.Extensions;

namespace CyroRex.mPOS.Core.Models.Queries.Legacy.V1
{
    [Obsolete("Use CompanyQuery instead.")]
    public sealed class CompanyQuery : ObjectQuery<Company>
    {
        /// <summary>
        /// Each read returns a new instance, so a caller that changes its properties never changes
        /// another caller's empty query.
        /// </summary>
        public static CompanyQuery Empty { get { return new CompanyQuery(); } }

        /// <summary>
        /// Null adds no condition; true keeps only active companies and false keeps only inactive
        /// ones.
        /// </summary>
        public bool? ActiveOnly { get; set; }

        public override int GetHashCode()
        {
            // unchecked lets the constant 2166136261 wrap when cast to int and lets the
            // multiplications overflow without throwing.
            unchecked
        	{
                var hashCode = (int) 2166136261;
                hashCode = (hashCode * 16777619) ^ ActiveOnly?.GetHashCode() ?? 0;
                return hashCode;
            }
        }

        public override bool Equals(ObjectQuery<Company> other)
        {
            // The as cast gives null for any other query type, and the typed Equals treats null as
            // unequal.
            return Equals(other as CompanyQuery);
        }

        public bool Equals(CompanyQuery other)
        {
            if (ReferenceEquals(this, other)) return true;

            return other != null && ActiveOnly == other.ActiveOnly;
        }

        public override bool Filter(Company c)
        {
            // A null company never matches, whatever the settings.
            bool result = c != null;

            if (result)
            {
                if (ActiveOnly != null)
                {
                    result &= c.IsActive == ActiveOnly;
                }
            }

            return result;
        }

        public static explicit operator CompanyQueryFilter(CompanyQuery query)
        {
            if (query is null)
            {
                throw new ArgumentNullException(nameof(query));
            }

            var filter = new CompanyQueryFilter();

            // Only a true ActiveOnly adds a condition; false or null leave the new filter without
            // any IsActive condition.
            if (query.ActiveOnly == true)
            {
                filter.IsActive.Equal(true);
            }

            return filter;
        }
    }
}
