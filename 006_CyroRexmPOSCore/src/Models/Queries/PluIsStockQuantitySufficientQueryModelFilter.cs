/*
 * Wraps the stock-sufficiency operation as a named single-operation filter over Plu with a boolean
 * argument, handing the name and operation provider to the base class.
 */
using CyroRex.NData;
using CyroRex.NData.Providers;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class PluIsStockQuantitySufficientQueryModelFilter : SingleOperationQueryModelFilter<PluIsStockQuantitySufficientFilterOperation, bool, Plu>
    {
        public PluIsStockQuantitySufficientQueryModelFilter() { }

        public PluIsStockQuantitySufficientQueryModelFilter(string filterName, IQueryModelFilterOperationProvider operationProvider)
            : base(filterName, operationProvider){ }
    }
}
