/*
 * Pairs a receipt filter with pagination to form a query, defaulting to an empty filter and to
 * Pagination.All. ToRegistrationQuery turns it into the general RegistrationQuery. Equality and
 * hashing combine the filter and the pagination.
 */
using System;
using WellaLio.Core.Data.Queries;

namespace WellaLio
{
    public sealed class ReceiptRegistrationQuery : Query<ReceiptRegistrationFilter>, IEquatable<ReceiptRegistrationQuery>, IDeepCloneable<ReceiptRegistrationQuery>, IDeepCloneable
    {
        private readonly ReceiptRegistrationFilter filter;

        public ReceiptRegistrationQuery()
            : this(new ReceiptRegistrationFilter())
        {
        }

        public ReceiptRegistrationQuery(ReceiptRegistrationFilter filter)
            : this(filter, Pagination.All)
        {
        }

        public ReceiptRegistrationQuery(ReceiptRegistrationFilter filter, Pagination pagination)
        {
            // The filter is kept by reference, so later edits made through the caller's variable
            // change this query.
            this.filter = filter ?? throw new ArgumentNullException(nameof(filter));
            Pagination = pagination;
        }

        public override ReceiptRegistrationFilter Filter
        {
            get
            {
                return filter;
            }
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Filter, Pagination);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ReceiptRegistrationQuery);
        }

        public bool Equals(ReceiptRegistrationQuery other)
        {
            return Equals(this, other);
        }

        public static bool Equals(ReceiptRegistrationQuery first, ReceiptRegistrationQuery second)
        {
            if (object.ReferenceEquals(first, second))
            {
                return true;
            }

            if (first is null ||
                second is null)
            {
                return false;
            }

            // Both parts must match. Filters compare by their wrapped criteria, not by reference.
            return ReceiptRegistrationFilter.Equals(first.Filter, second.Filter) &&
                Pagination.Equals(first.Pagination, second.Pagination);
        }

        public ReceiptRegistrationQuery DeepClone()
        {
            // Clones the filter but hands the same Pagination value to the new query.
            return new ReceiptRegistrationQuery(Filter.DeepClone(), Pagination);
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }

        public RegistrationQuery ToRegistrationQuery()
        {
            // ToRegistrationFilter returns a copy with Type Receipt, so the resulting query does
            // not share its filter with this one.
            return new RegistrationQuery(Filter.ToRegistrationFilter(), Pagination);
        }
    }
}
