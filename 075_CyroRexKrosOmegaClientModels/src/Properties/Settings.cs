namespace CyroRex.KrosOmegaClient.Properties
{
    /// <summary>
    /// The application settings of the KROS Omega models: the connection string of the accounting database that
    /// <see cref="Models.DataClasses1DataContext"/> uses when it is given none.
    /// </summary>
    internal sealed class Settings
    {
        public static Settings Default { get; } = new Settings();

        public string x_391907500ConnectionString { get; set; } = string.Empty;
    }
}
