/*
 * Shared literal values: the names of the settings, logging, host, licence and subject files, the
 * web root directory, the default culture name and the JSON media type used by controller
 * attributes.
 */
namespace CyroRex.Portos.API
{
    static class Constants
    {
        #region Public Fields (8)

        public const string SerilogConfigurationFileName = "serilogsettings.json";

        public const string HostConfigurationFileName = "hostsettings.json";

        public const string WebRootDirectoryName = "wwwroot";

        public const string ConfigurationFileName = "settings.json";

        public const string LicenceFileName = "licence.dat";

        public const string SubjectFileName = "subject.json";

        public const string DefaultLanguage = "sk-SK";

        public const string ContentTypeApplicationJson = "application/json";

        #endregion
    }
}
