/*
 * Filters Customer records by activity, either in memory through Filter or by explicit conversion
 * to a CustomerQueryFilter. Equals and GetHashCode compare queries by their single ActiveOnly
 * setting.
 */
using System;
using CyroRex.Data;
using CyroRex.NData;
using CyroRex.NData.Extensions;

namespace CyroRex.mPOS.Core.Models.Queries.Legacy.V1
{
    [Obsolete("Use Queries.CustomerQuery instead.")]
    public sealed class CustomerQuery : ObjectQuery<Customer>
    {
        /// <summary>
        /// Each read builds a new query, so changes made through one caller's copy stay local.
        /// </summary>
        public static CustomerQuery Empty { get { return new CustomerQuery(); } }

        /// <summary>
        /// Null adds no condition; true keeps only active customers and false keeps only inactive
        /// ones.
        /// </summary>
        public bool? ActiveOnly { get; set; }

        public override int GetHashCode()
        {
            // unchecked lets the int cast of 2166136261 wrap and lets the multiplications overflow
            // without throwing.
            unchecked
        	{
                var hashCode = (int) 2166136261;
                hashCode = (hashCode * 16777619) ^ ActiveOnly?.GetHashCode() ?? 0;
                return hashCode;
            }
        }

        public override bool Equals(ObjectQuery<Customer> other)
        {
            return Equals(other as CustomerQuery);
        }

        public bool Equals(CustomerQuery other)
        {
            if (ReferenceEquals(this, other)) return true;

            return other != null && ActiveOnly == other.ActiveOnly;
        }

        public override bool Filter(Customer c)
        {
            // A null customer never matches.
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

        public static explicit operator CustomerQueryFilter(CustomerQuery query)
        {
            if (query is null)
            {
                throw new ArgumentNullException(nameof(query));
            }

            var filter = new CustomerQueryFilter();

            // Only true is translated; false or null produce a filter with no IsActive condition.
            if (query.ActiveOnly == true)
            {
                filter.IsActive.Equal(true);
            }

            return filter;
        }
    }
}
