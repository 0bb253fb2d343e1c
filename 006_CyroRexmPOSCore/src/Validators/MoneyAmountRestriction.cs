

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>
    /// Enumeration of some <see cref="MoneyAmount"/> restrictions.
    /// </summary>
    /// <seealso cref="MoneyAmount"/>
    public enum MoneyAmountRestriction
    {
        /// <summary>
        /// No restriction.
        /// </summary>
        None,

        /// <summary>
        /// Amount must be a positive value.
        /// </summary>
        PositiveAmount,

        /// <summary>
        /// Amount must be a non-zero value.
        /// </summary>
        NonZeroAmount,
    }
}
