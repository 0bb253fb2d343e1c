using CyroRex.SwissbitWormApi;
namespace CyroRex.SwissbitWormApi
{
    /// <summary>
    /// Represents an exception that indicates a required action for Swissbit release.
    /// </summary>
    public sealed class SwissbitActionRequiredException : SwissbitInitializationException
    {
        private readonly SwissbitRequiredAction _action;

        /// <summary>
        /// Initializes a new instance of the <see cref="SwissbitActionRequiredException"/> class with the specified required action and message.
        /// </summary>
        /// <param name="action">The required action for Swissbit release.</param>
        /// <param name="message">The exception message.</param>
        public SwissbitActionRequiredException(SwissbitRequiredAction action, string message)
            : base(message)
        {
            // The action is stored so that callers catching the exception can see which step is
            // still needed before release.
            this._action = action;
        }

        /// <summary>
        /// Gets the required action for Swissbit release.
        /// </summary>
        public SwissbitRequiredAction Action => this._action;
    }
}
