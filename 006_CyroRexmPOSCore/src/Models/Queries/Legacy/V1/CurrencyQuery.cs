/*
 * Filters Currency records by whether they are domestic, either in memory through Filter or by
 * explicit conversion to a CurrencyQueryFilter. ForeignOnly and DomesticOnly are independent
 * nullable switches over the same IsDomestic flag, and Equals and GetHashCode use both of them.
 */
using System;
using CyroRex.Data;
using CyroRex.NData;
using CyroRex.NData.Extensions;

namespace CyroRex.mPOS.Core.Models.Queries.Legacy.V1
{
    [Obsolete("Use Queries.CurrencyQuery instead.")]
    public sealed class CurrencyQuery : ObjectQuery<Currency>
    {
        public static CurrencyQuery Empty { get { return new CurrencyQuery(); } }

        /// <summary>
        /// ForeignOnly true keeps currencies whose IsDomestic is false, and false keeps domestic
        /// ones; DomesticOnly works the other way round; null adds no condition.
        /// </summary>
        public bool? ForeignOnly { get; set; }
        public bool? DomesticOnly { get; set; }

        public override int GetHashCode()
        {
            // unchecked lets the negative int seed and the overflowing multiplications pass
            // without an exception.
            unchecked
        	{
                var hashCode = (int) 2166136261;
                hashCode = (hashCode * 16777619) ^ ForeignOnly?.GetHashCode() ?? 0;
                hashCode = (hashCode * 16777619) ^ DomesticOnly?.GetHashCode() ?? 0;
                return hashCode;
            }
        }

        public override bool Equals(ObjectQuery<Currency> other)
        {
            return Equals(other as CurrencyQuery);
        }

        public bool Equals(CurrencyQuery other)
        {
            if (ReferenceEquals(this, other)) return true;

            // Reference equality is tested first; otherwise both switches must match, and null
            // equals only null.
            return other != null
                && DomesticOnly == other.DomesticOnly
                && ForeignOnly == other.ForeignOnly;
        }

        public override bool Filter(Currency c)
        {
            // A null currency fails at once, and each later check runs only while result is still
            // true.
            bool result = c != null;

            if (result)
            {
                // Example: with ForeignOnly true and a currency whose IsDomestic is true, !true ==
                // true is false, so the domestic check is skipped and false is returned.
                if (ForeignOnly != null)
                {
                    result &= !c.IsDomestic == ForeignOnly;
                }
            }

            if (result)
            {
                if (DomesticOnly != null)
                {
                    result &= c.IsDomestic == DomesticOnly;
                }
            }

            return result;
        }

        public static explicit operator CurrencyQueryFilter(CurrencyQuery query)
        {
            if (query is null)
            {
                throw new ArgumentNullException(nameof(query));
            }

            var filter = new CurrencyQueryFilter();

            // Only true switches are translated: DomesticOnly true asks for IsDomestic equal to
            // true, and ForeignOnly true asks for IsDomestic equal to false.
            if (query.DomesticOnly == true)
            {
                filter.IsDomestic.Equal(true);
            }

            if (query.ForeignOnly == true)
            {
                filter.IsDomestic.Equal(false);
            }

            return filter;
        }
    }
}
