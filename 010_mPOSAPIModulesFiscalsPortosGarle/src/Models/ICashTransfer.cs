using CyroRex.Math;
using CyroRex.mPOS.Core.Models;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Models
{
    /// <summary>
    /// Represents a cash transfer operation when the cash drawer
    /// is emptied or refilled.
    /// </summary>
    internal interface ICashTransfer : IFiscalClosedRecordInfo
    {
        /// <summary>
        /// Amount moved into or out of the drawer.
        /// </summary>
        Money Amount { get; }

        /// <summary>
        /// Tells whether the amount was put in or taken out.
        /// </summary>
        CashTransferType Type { get; }
    }


    /// <summary>
    /// Defines the cash transfer operation type.
    /// </summary>
    internal enum CashTransferType
    {
        /// <summary>
        /// Deposit is 0, the default value of the type.
        /// </summary>
        Deposit,
        Withdrawal
    }
}
