/*
 * Declares the Currency members a query can filter on, Label and IsDomestic, each taken from the
 * base GetFilterFor under its property name with a selector for the matching member. All Equals
 * overloads funnel into the typed Equals, which compares the two filters pairwise, and the hash
 * mixes them in the same order.
 */
using CyroRex.NData;
using CyroRex.NData.Providers;
using System;

namespace CyroRex.Portos.Core.Models.Queries
{
    public class CurrencyQueryFilter : QueryFilter<Currency>, IEquatable<CurrencyQueryFilter>
    {
        #region Constructor

        /// <summary>
        /// Without a provider from the caller, a NoOpQueryModelFilterOperationProvider is supplied
        /// to the main constructor.
        /// </summary>
        public CurrencyQueryFilter()
            : this(new NoOpQueryModelFilterOperationProvider())
        { }

        public CurrencyQueryFilter(IQueryModelFilterOperationProvider operationProvider)
            : base(operationProvider)
        {
            Label = GetFilterFor(nameof(Label), x => x.Label);
            IsDomestic = GetFilterFor(nameof(IsDomestic), x => x.IsDomestic);
        }

        #endregion

        #region Public properties

        public IQueryModelMemberFilter<Currency, string> Label { get; }

        public IQueryModelMemberFilter<Currency, bool> IsDomestic { get; }

        #endregion

        #region Base overrides

        /// <summary>
        /// Both overrides route through the typed Equals via 'as', so null or a filter of any other
        /// type compares unequal.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as CurrencyQueryFilter);

        public override bool Equals(QueryFilter<Currency> other) => Equals(other as CurrencyQueryFilter);

        public bool Equals(CurrencyQueryFilter other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;

            return Equals(Label, other.Label) &&
                Equals(IsDomestic, other.IsDomestic);
        }

        public override int GetHashCode()
        {
            // unchecked lets both the cast of the starting constant and the repeated
            // multiplications wrap instead of throwing on overflow.
            unchecked
            {
                int hash = (int)2166136261;
                hash = hash * 16777619 ^ Label?.GetHashCode() ?? 0;
                hash = hash * 16777619 ^ IsDomestic?.GetHashCode() ?? 0;

                return hash;
            }
        }

        #endregion
    }
}
