namespace WellaLio.API.Configuration
{
    public interface IDefaultApiConfigurationFactory
    {
        /// <summary>
        /// Creates default ApiConfiguration
        /// </summary>
        ApiConfiguration CreateDefault();
    }
}
