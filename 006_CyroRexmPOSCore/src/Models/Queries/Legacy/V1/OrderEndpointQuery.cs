/*
 * Filters OrderEndpoint records by activity, either in memory through Filter or by explicit
 * conversion to an OrderEndpointQueryFilter. Equals and GetHashCode both use the single ActiveOnly
 * setting, so two queries with the same setting compare equal.
 */
using System;
using CyroRex.Data;
using CyroRex.NData;
using CyroRex.NData.Extensions;

namespace CyroRex.mPOS.Core.Models.Queries.Legacy.V1
{
    [Obsolete("Use Queries.OrderEndpointQuery instead.")]
    public sealed class OrderEndpointQuery : ObjectQuery<OrderEndpoint>
    {
        #region Properties

        /// <summary>
        /// Every read returns a new query, so changes made by one caller never reach another.
        /// </summary>
        public static OrderEndpointQuery Empty { get { return new OrderEndpointQuery(); } }

        /// <summary>
        /// Null adds no condition; true keeps only active endpoints and false keeps only inactive
        /// ones.
        /// </summary>
        public bool? ActiveOnly { get; set; }

        #endregion

        #region Object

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

        public override bool Equals(ObjectQuery<OrderEndpoint> other)
        {
            // Any other query type becomes null through the as cast and so compares unequal.
            return Equals(other as OrderEndpointQuery);
        }

        public bool Equals(OrderEndpointQuery other)
        {
            if (ReferenceEquals(this, other)) return true;

            // Reference equality is tested first, then the nullable values are compared, where
            // null equals only null.
            return other != null && ActiveOnly == other.ActiveOnly;
        }

        public override bool Filter(OrderEndpoint c)
        {
            // A null endpoint never matches, whatever ActiveOnly holds.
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
        #endregion

        public static explicit operator OrderEndpointQueryFilter(OrderEndpointQuery query)
        {
            if (query is null)
            {
                throw new ArgumentNullException(nameof(query));
            }

            var filter = new OrderEndpointQueryFilter();

            // Only true is translated; false or null leave the filter without any IsActive
            // condition.
            if (query.ActiveOnly == true)
            {
                filter.IsActive.Equal(true);
            }

            return filter;
        }
    }
}
