/*
 * Computes once, at construction, the configuration file, modules directory, logs directory and
 * rolling log file pattern. Each is rooted either in the executable's directory or in a
 * CommonApplicationData subfolder, and all are read-only afterwards. Nothing is created on disk;
 * the only file access is the File.Exists check.
 */
using CyroRex.Portos.Link.Infrastructure.Services;
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace CyroRex.Portos.Link.Configuration
{
	sealed class PathResolver : IPathResolver
	{
		/// <summary>
		/// In debug all files sit next to the executable; otherwise modules and logs go under
		/// CommonApplicationData\CyroRex\PORTOS\Link.
		/// </summary>
		public PathResolver(bool isDebug)
		{
			var assemblyDirectoryPath = GetAssemblyDirectoryPath();
			var programDataDirectoryPath = GetProgramDataDirectoryPath();
			var parentDirectoryPath = isDebug ? assemblyDirectoryPath : programDataDirectoryPath;

			ModulesDirectoryPath = Path.Combine(parentDirectoryPath, Constants.ModuleDirectoryName);
			LogsDirectoryPath = Path.Combine(parentDirectoryPath, Constants.LogsDirectoryName);
			// The pattern keeps the {Date} token and only gains the logs directory as a prefix.
			LogsRollingFileNameFormat = Path.Combine(LogsDirectoryPath, Constants.LogFileNameFormat);

			if (isDebug)
			{
				ConfigurationFilePath = Path.Combine(parentDirectoryPath, Constants.ConfigFileName);
			}
			else
			{
				var configurationFilePathOptions = new[]
				{
					Path.Combine(assemblyDirectoryPath, Constants.ConfigFileName),
					Path.Combine(programDataDirectoryPath, Constants.ConfigFileName)
				};

				// FirstOrDefault returns the first option that exists, so a config beside the
				// executable wins over the program data one. If neither exists, Last() yields the
				// program data path, which then names a file not yet on disk.
				ConfigurationFilePath = configurationFilePathOptions.FirstOrDefault(path => File.Exists(path))
						?? configurationFilePathOptions.Last();
			}
		}

		public string ConfigurationFilePath { get; }

		public string ModulesDirectoryPath { get; }

		public string LogsDirectoryPath { get; }

		public string LogsRollingFileNameFormat { get; }

		static string GetAssemblyDirectoryPath() => Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

		static string GetProgramDataDirectoryPath() =>
			Path.Combine(
				Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
				Constants.ProductCompanyDirectoryName,
				Constants.ProductFamilyDirectoryName,
				Constants.ProductDirectoryName);
	}
}
