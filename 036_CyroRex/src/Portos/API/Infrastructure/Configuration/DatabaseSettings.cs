namespace CyroRex.Portos.API.Infrastructure.Configuration
{
    /// <summary>
    ///     Database settings.
    /// </summary>
    public class DatabaseSettings
    {
        #region Constructor

        /// <summary>
        ///     Creates a <see cref="DatabaseSettings" /> instance.
        /// </summary>
        public DatabaseSettings()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets or sets the connection string.
        /// </summary>
        public string ConnectionString { get; set; }

        #endregion
    }
}
