using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Portos.Core.Models
{
    public static class CashTransfersExtensions
    {
        /// <summary>
        /// Transfers of a positive amount, made as deposits into the cash register.
        /// </summary>
        public static IEnumerable<CashTransfer> GetDeposits(this IEnumerable<CashTransfer> self)
        {
            return self.Where(i => i.Amount.Amount > decimal.Zero);
        }

        /// <summary>
        /// The other transfers, made as withdrawals from the cash register.
        /// </summary>
        public static IEnumerable<CashTransfer> GetWithdrawals(this IEnumerable<CashTransfer> self)
        {
            return self.Where(i => i.Amount.Amount <= decimal.Zero);
        }
    }
}
