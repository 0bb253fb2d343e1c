/*
 * Describes a cash transfer as a closed fiscal record that also carries its direction (Deposit or
 * Withdrawal) and the Money amount moved.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.Math;

namespace CyroRex.mPOS.Fiscals.Virtual.Models
{
    internal enum CashTransferType
    {
        Deposit,
        Withdrawal
    }

    internal interface ICashTransfer : IFiscalClosedRecordInfo
    {
        CashTransferType Type { get; }
        Money Amount { get; }
    }
}
