/*
 * Implements the Company.Search filter operation: a company passes when its name, CRN, VAT id or
 * tax id is like the search text. The operation keeps the text as its single base argument, and
 * before each check copies it into a nested CompanySearchFilter, which does the matching under a
 * lock.
 */
using CyroRex.Data.Querying;
using CyroRex.NData.Operations;
using CyroRex.Portos.Core.Extensions;
using System;

namespace CyroRex.Portos.Core.Models.Queries
{
    public class CompanySearchFilterOperation : SingleArgumentQueryModelFilterOperation<string, Company>
    {
        #region Fields

        private readonly CompanySearchFilter filter;

        #endregion

        #region Constructor

        /// <summary>
        /// With no argument the search text starts as an empty string.
        /// </summary>
        public CompanySearchFilterOperation()
            : this(string.Empty)
        { }

        public CompanySearchFilterOperation(string search)
            : base(search)
        {
            filter = new CompanySearchFilter()
            {
                Search = search,
            };
        }

        #endregion

        #region Base override

        public override string OperationName => "Company.Search";

        #endregion

        #region Public properties

        /// <summary>
        /// Search is a view over the base argument, so setting it changes Arg and the next
        /// PassesValue call picks up the new text.
        /// </summary>
        public string Search
        {
            get => Arg;
            set => Arg = value;
        }

        #endregion

        #region Base override

        protected override bool PassesValue(Company company)
        {
            // Copying the current argument first keeps the nested filter in step with Search,
            // which may have changed since construction.
            filter.Search = Search;
            return filter.Passes(company);
        }

        #endregion

        public class CompanySearchFilter : IFilter<Company>
        {
            #region Fields

            private string search;
            private readonly object syncRoot = new object();

            #endregion

            #region Public properties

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
                        // Assigning a value equal to the current one returns early and leaves the
                        // field untouched.
                        if (string.Equals(search, value)) return;

                        search = value;
                    }
                }
            }

            #endregion

            #region IFilter members

            /// <exception cref="ArgumentNullException"></exception>
            public bool Passes(Company company)
            {
                if (company is null)
                    throw new ArgumentNullException(nameof(company));

                // The four members are tested in order and the first match wins; a null member is
                // skipped because ?. yields null and null == true is false. For example, a company
                // with a null Name but a matching CRN still passes.
                lock (syncRoot)
                {
                    return company.Name?.IsLike(search) == true
                        || company.CRN?.IsLike(search) == true
                        || company.VatId?.IsLike(search) == true
                        || company.TaxId?.IsLike(search) == true;
                }
            }

            #endregion
        }
    }
}
