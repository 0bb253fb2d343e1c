/*
 * Directory and file names that PathResolver combines into paths. The {Date} token in the log file
 * name is left unformatted here.
 */
namespace CyroRex.Portos.Link.Configuration
{
	static class Constants
	{
		public const string ProductCompanyDirectoryName = "CyroRex";
		public const string ProductFamilyDirectoryName = "PORTOS";
		public const string ProductDirectoryName = "Link";
		public const string ModuleDirectoryName = "Modules";
		public const string LogsDirectoryName = "Logs";
		public const string LogFileNameFormat = "link-log-{Date}.txt";
		public const string ConfigFileName = "config.txt";
	}
}
