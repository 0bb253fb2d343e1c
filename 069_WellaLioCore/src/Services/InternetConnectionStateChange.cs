using System;


namespace WellaLio.Core.Services
{
    /// <summary>
    /// Represents the Internet connection state change.
    /// </summary>
    public sealed class InternetConnectionStateChange
    {
        /// <summary>
        /// Initializes a new instance of <see cref="InternetConnectionStateChange"/> with specified values.
        /// </summary>
        /// <param name="newState">The new state.</param>
        /// <param name="oldState">The old state.</param>
        public InternetConnectionStateChange(InternetConnectionStateValue newState, InternetConnectionStateValue oldState)
        {
            // Both states must be non-null. Nothing checks that they differ or that the new one is
            // later than the old one.
            this.NewState = newState ?? throw new ArgumentNullException(nameof(newState));
            this.OldState = oldState ?? throw new ArgumentNullException(nameof(oldState));
        }

        /// <summary>
        /// Gets the new state.
        /// </summary>
        public InternetConnectionStateValue NewState { get; }

        /// <summary>
        /// Gets the old state.
        /// </summary>
        public InternetConnectionStateValue OldState { get; }
    }
}
