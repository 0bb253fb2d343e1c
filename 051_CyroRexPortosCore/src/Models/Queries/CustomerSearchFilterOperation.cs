/*
 * Runs a free-text search over customers. Before each check, the operation copies its argument
 * into a nested CustomerSearchFilter, which tests six customer text fields with IsLike. A customer
 * passes when any one of those fields matches. The nested filter guards its search text with a
 * lock, and the query-model filter wraps the operation like the other single-operation filters.
 */
using CyroRex.Data.Querying;
using CyroRex.NData;
using CyroRex.NData.Operations;
using CyroRex.NData.Providers;
using CyroRex.Portos.Core.Extensions;
using System;
using System.Runtime.CompilerServices;

namespace CyroRex.Portos.Core.Models.Queries
{
    public class CustomerSearchQueryModelFilter : SingleOperationQueryModelFilter<CustomerSearchFilterOperation, string, Customer>
    {
        public CustomerSearchQueryModelFilter()
        { }

        public CustomerSearchQueryModelFilter(string filterName, IQueryModelFilterOperationProvider operationProvider)
            : base(filterName, operationProvider)
        { }
    }

    public class CustomerSearchFilterOperation : SingleArgumentQueryModelFilterOperation<string, Customer>
    {
        #region Constants

        public const string Name = "Customer.Search";

        #endregion

        #region Fields

        /// <summary>
        /// Created once per operation and reused for every customer checked.
        /// </summary>
        private readonly CustomerSearchFilter filter;

        #endregion

        #region Constructors

        /// <summary>
        /// Without a search text, the operation starts from String.Empty.
        /// </summary>
        public CustomerSearchFilterOperation() : this(String.Empty) { }

        public CustomerSearchFilterOperation(string search)
            : base(search)
        {
            filter = new CustomerSearchFilter()
            {
                Search = search
            };
        }

        #endregion

        #region Properties

        /// <inheritdoc />
        public override string OperationName => Name;

        public string Search
        {
            get => Arg;
            set => Arg = value;
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        protected override bool PassesValue(Customer customer)
        {
            // Arg can change through Search after construction, so it is copied into the nested
            // filter before each test. The setter ignores a value that has not changed.
            filter.Search = Search;

            // Unlike the other customer operations, a null customer is not caught here, and the
            // nested filter throws ArgumentNullException.
            return filter.Passes(customer);
        }

        #endregion

        public class CustomerSearchFilter : IFilter<Customer>
        {
            #region Fields

            private string search;
            /// <summary>
            /// Lock object that guards search in both the property and Passes.
            /// </summary>
            private readonly object syncRoot = new object();

            #endregion

            #region Constructors

            public CustomerSearchFilter()
            { }

            #endregion

            #region Properties

            public string Search
            {
                get
                {
                    lock (syncRoot)
                    {
                        return search;
                    }
                }

                set
                {
                    lock (syncRoot)
                    {
                        // String.Equals compares ordinally and accepts nulls, so setting the same
                        // text, or null over null, leaves the field untouched.
                        if (String.Equals(search, value))
                        {
                            return;
                        }

                        search = value;
                    }
                }
            }

            #endregion

            #region Methods

            public bool Passes(Customer customer)
            {
                if (customer == null)
                {
                    throw new ArgumentNullException(nameof(customer));
                }

                // The lock is held for the whole test, so the search text cannot change between
                // field checks.
                lock (syncRoot)
                {
                    // A null field or a null Company yields null, and "== true" turns that into no
                    // match, so missing data does not match. Fields are checked in order, and the
                    // check stops at the first match.
                    return
                        (customer.FirstName?.IsLike(search) == true) ||
                        (customer.LastName?.IsLike(search) == true) ||
                        (customer.Company?.Name?.IsLike(search) == true) ||
                        (customer.Company?.VatId?.IsLike(search) == true) ||
                        (customer.Company?.TaxId?.IsLike(search) == true) ||
                        (customer.Note?.IsLike(search) == true);
                }
            }
            #endregion
        }
    }
}
