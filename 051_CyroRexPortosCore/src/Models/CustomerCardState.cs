namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Order matters because values follow NotIssued = 0, so insert new states at the end only.
    /// </summary>
    public enum CustomerCardState
    {
        /// <summary>
        /// Card is registered, payment is complete, issuing of card hasn't started yet
        /// </summary>
        NotIssued = 0,

        /// <summary>
        /// Issuing of card failed!
        /// </summary>
        IssueFailed,

        /// <summary>
        /// Issuing of card was canceled via web
        /// </summary>
        IssueCanceled,

        /// <summary>
        /// Issuing of card was skipped via web
        /// </summary>
        IssueSkipped,

        /// <summary>
        /// Reissuing of card is requested via web
        /// </summary>
        ReissueRequested,

        /// <summary>
        /// Card is valid (Activation time <= Now <= ExpirationTime)
        /// </summary>
        Valid,

        /// <summary>
        /// Card is not yet valid (Activation time > Now)
        /// </summary>
        NotYetValid,

        /// <summary>
        /// Card is expired (ExpirationTime is valid and less Now).
        /// </summary>
        Expired,

        /// <summary>
        /// Card is (temporarily) blocked via web (by club administrator)
        /// </summary>
        Blocked,

        /// <summary>
        /// Disposing of the card is requested via web
        /// </summary>
        DisposeRequested,

        /// <summary>
        /// Card is disposed (This state is used only for card history, when request is processed
        /// card is deleted as well as all card history items)
        /// </summary>
        Disposed
    }
}
