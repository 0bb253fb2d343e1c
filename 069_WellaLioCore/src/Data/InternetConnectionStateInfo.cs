namespace WellaLio.Core.Data
{
    using System;

    /// <summary>
    /// Represents a info about connection state to the Internet.
    /// </summary>
    public sealed class InternetConnectionStateInfo
    {
        #region Private Static

        /// <summary>
        /// One shared instance is used for the Unknown state; its date is DateTime.MinValue.
        /// </summary>
        private static readonly InternetConnectionStateInfo qz
            = new InternetConnectionStateInfo(InternetConnectionState.Unknown, DateTime.MinValue);

        #endregion

        #region Private Fields

        private readonly DateTime qx;
        private readonly InternetConnectionState qy;

        #endregion

        #region Construction

        public InternetConnectionStateInfo(InternetConnectionState state, DateTime requestDate)
        {
            this.qy = state;
            // Stored in UTC, so values made from local and UTC times compare alike; a Local-kind
            // MinValue may shift.
            this.qx = requestDate.ToUniversalTime();
        }

        #endregion

        #region Public Static Properties

        /// <summary>
        /// Gets the internet connection state, which value is Unknown and RequestDate is DateTime.MinValue.
        /// </summary>
        public static InternetConnectionStateInfo Unknown => qz;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the date and time of last request for connection to server.
        /// </summary>
        public DateTime RequestDate => this.qx;

        /// <summary>
        /// Gets the internet connection state.
        /// </summary>
        public InternetConnectionState Value => this.qy;

        #endregion

        #region Override Methods

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        public override string ToString()
        {
            // Only the state is shown; the request date is left out.
            return this.Value.ToString();
        }

        #endregion
    }
}
