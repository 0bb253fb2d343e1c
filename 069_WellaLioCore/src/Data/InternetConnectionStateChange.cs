namespace WellaLio.Core.Data
{
    using System;

    /// <summary>
    /// Represents internet connection state change.
    /// </summary>
    public sealed class InternetConnectionStateChange
    {
        #region Private Fields

        private readonly InternetConnectionStateInfo qv;
        private readonly InternetConnectionStateInfo qw;

        #endregion

        #region Construction and Initialization

        /// <summary>
        /// Initializes an instance of <see cref="InternetConnectionStateChange" /> class.
        /// </summary>
        /// <param name="newState"></param>
        /// <param name="oldState"></param>
        public InternetConnectionStateChange(InternetConnectionStateInfo newState, InternetConnectionStateInfo oldState)
        {
            // Both states are required, so a handler can always compare old against new without
            // checking for null.
            this.qv = newState ?? throw new ArgumentNullException(nameof(newState));
            this.qw = oldState ?? throw new ArgumentNullException(nameof(oldState));
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the new state.
        /// </summary>
        public InternetConnectionStateInfo NewState => this.qv;

        /// <summary>
        /// Gets the old state.
        /// </summary>
        public InternetConnectionStateInfo OldState => this.qw;

        #endregion Public Properties
    }
}
