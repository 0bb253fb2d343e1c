/*
 * Binds CompanySearchFilterOperation, with its string argument over Company, into a
 * single-operation query filter; CompanyQueryFilter builds one with a name and provider to back
 * its Search property.
 */
using CyroRex.NData;
using CyroRex.NData.Providers;

namespace CyroRex.Portos.Core.Models.Queries
{
    public class CompanySearchQueryModelFilter :
        SingleOperationQueryModelFilter<CompanySearchFilterOperation, string, Company>
    {
        #region Constructor

        public CompanySearchQueryModelFilter()
            : base()
        { }

        public CompanySearchQueryModelFilter(string filterName, IQueryModelFilterOperationProvider operationProvider)
            : base(filterName, operationProvider)
        { }

        #endregion
    }
}
