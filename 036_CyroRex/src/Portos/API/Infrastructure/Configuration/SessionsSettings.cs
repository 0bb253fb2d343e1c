using System;
using System.Threading;


namespace CyroRex.Portos.API.Infrastructure.Configuration
{
    /// <summary>
    ///     Sessions settings.
    /// </summary>
    public sealed class SessionsSettings
    {
        #region Constructor

        /// <summary>
        ///     Creates a <see cref="SessionsSettings" /> instance.
        /// </summary>
        public SessionsSettings()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Sessions hash salt.
        /// </summary>
        public string Salt { get; set; }

        /// <summary>
        ///     Sessions hash secret.
        /// </summary>
        public string Secret { get; set; }

        /// <summary>
        ///     Gets or sets the time to live for a session.
        ///     Default: <see cref="System.Threading.Timeout" /> <c>Infinite</c>.
        /// </summary>
        public TimeSpan TimeToLive { get; set; } = Timeout.InfiniteTimeSpan;

        #endregion
    }
}
