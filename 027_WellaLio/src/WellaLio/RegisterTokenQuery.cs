/*
 * Wraps a register-token filter and pagination as a query. It defaults to an empty filter, which
 * matches every token, and to Pagination.All. The filter is stored by reference, and the class
 * overrides no equality members.
 */
using System;
using WellaLio.Core.Data.Queries;

namespace WellaLio
{
    public sealed class RegisterTokenQuery : Query<RegisterTokenFilter>
    {
        private readonly RegisterTokenFilter filter;

        public RegisterTokenQuery()
            : this(new RegisterTokenFilter())
        {
        }

        public RegisterTokenQuery(RegisterTokenFilter filter)
            : this(filter, Pagination.All)
        {
        }

        public RegisterTokenQuery(RegisterTokenFilter filter, Pagination pagination)
        {
            this.filter = filter ?? throw new ArgumentNullException(nameof(filter));
            Pagination = pagination;
        }

        public override RegisterTokenFilter Filter
        {
            get
            {
                return filter;
            }
        }
    }
}
