/*
 * Filter operation that keeps a Plu only when its stock-sufficiency flag equals the single boolean
 * argument; the IsStockQuantitySufficient property reads and writes that same argument.
 */
using CyroRex.NData.Operations;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class PluIsStockQuantitySufficientFilterOperation : SingleArgumentQueryModelFilterOperation<bool, Plu>
    {
        public PluIsStockQuantitySufficientFilterOperation()
        {
        }

        public PluIsStockQuantitySufficientFilterOperation(bool isStockQuantitySufficient)
            : base(isStockQuantitySufficient)
        {
        }

        public override string OperationName => "Plu.IsStockQuantitySufficient";

        public bool IsStockQuantitySufficient
        {
            get => Arg;
            set => Arg = value;
        }

        /// <summary>
        /// A null row never passes, whatever the argument; with argument false, a Plu whose flag is
        /// false passes.
        /// </summary>
        protected override bool PassesValue(Plu plu)
        {
            if (plu == null)
                return false;

            return plu.IsStockQuantitySufficient == IsStockQuantitySufficient;
        }
    }
}
