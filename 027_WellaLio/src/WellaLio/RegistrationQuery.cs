/*
 * Combines a registration filter with pagination to form a query, defaulting to an empty filter
 * and to Pagination.All. Two queries are equal when their filters are equal by value and their
 * paginations are equal. The hash combines the same two parts.
 */
using System;
using WellaLio.Core.Data.Queries;

namespace WellaLio
{
    public sealed class RegistrationQuery : Query<RegistrationFilter>, IEquatable<RegistrationQuery>
    {
        private readonly RegistrationFilter filter;

        public RegistrationQuery()
            : this(new RegistrationFilter())
        {
        }

        public RegistrationQuery(RegistrationFilter filter)
            : this(filter, Pagination.All)
        {
        }

        public RegistrationQuery(RegistrationFilter filter, Pagination pagination)
        {
            // The filter is kept by reference, so changing its properties later changes this
            // query's equality and hash.
            this.filter = filter ?? throw new ArgumentNullException(nameof(filter));
            Pagination = pagination;
        }

        public override RegistrationFilter Filter
        {
            get
            {
                return filter;
            }
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as RegistrationQuery);
        }

        public bool Equals(RegistrationQuery other)
        {
            return Equals(this, other);
        }

        public static bool Equals(RegistrationQuery first, RegistrationQuery second)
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

            // Filters compare property by property through RegistrationFilter.Equals, so
            // separately built filters with the same criteria count as equal.
            return RegistrationFilter.Equals(first.Filter, second.Filter) &&
                Pagination.Equals(first.Pagination, second.Pagination);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Filter, Pagination);
        }
    }
}
