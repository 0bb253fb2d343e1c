namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Valid is zero, so an unset state counts as Valid.
    /// </summary>
    public enum CustomerState
    {
        /// <summary>
        /// Card is valid (ValidFrom <= Now <= ValidUntil)
        /// </summary>
        Valid = 0,

        /// <summary>
        /// Card is not yet valid (ValidFrom > Now)
        /// </summary>
        NotYetValid,

        /// <summary>
        /// Card is expired (ValidUntil is also valid and ValidUntil < Now)
        /// </summary>
        Expired
    }
}
