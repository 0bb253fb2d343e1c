using System.Collections.Generic;


namespace CyroRex.Portos.API.Infrastructure.Configuration
{
    /// <summary>
    ///     Server settings.
    /// </summary>
    public sealed class ServerSettings
    {
        #region Constructor

        /// <summary>
        ///     Creates a <see cref="ServerSettings" /> instance.
        /// </summary>
        public ServerSettings()
        {
            // ListenOn has no setter, so it is created here. Configuration binding can then only
            // add entries to this list, never replace it.
            ListenOn = new List<string>();
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets the list of local addresses where server is listening on.
        /// </summary>
        public List<string> ListenOn { get; }

        #endregion
    }
}
