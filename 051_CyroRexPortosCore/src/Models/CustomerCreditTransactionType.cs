/*
 * Kinds of customer credit transactions, numbered 0 to 4 in declaration order.
 */
namespace CyroRex.Portos.Core.Models
{
    public enum CustomerCreditTransactionType
    {
        /// <summary>
        /// Adjustment is 0 and so is the default value.
        /// </summary>
        Adjustment = 0,
        Deposit,
        Withdrawal,
        Correction,
        Other
    }
}
