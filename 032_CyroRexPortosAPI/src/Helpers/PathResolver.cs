/*
 * Computes every path once in the constructor and exposes them as read-only properties. Each file
 * is looked for through ResolveFilePath in a list of directories, which returns the first existing
 * copy. When no copy exists, the path in the last directory is returned and that directory is
 * created. Constructing the resolver can therefore create folders on disk, but never the files
 * themselves.
 */
using Microsoft.AspNetCore.Hosting;
using System;
using System.IO;
using System.Reflection;

namespace CyroRex.Portos.API.Helpers
{
    /// <summary>
    /// Resolves configuration and licence file locations. In Development only the assembly
    /// directory is used. Otherwise the assembly directory is tried first, then
    /// CommonApplicationData under CyroRex/PORTOS.
    /// </summary>
    public class PathResolver
    {
        public PathResolver(string environmentName)
        {
            if (string.IsNullOrEmpty(environmentName)) throw new ArgumentException("Environment name can not be empty.", nameof(environmentName));

            // The content root is taken from the folder of the assembly that holds Startup, rather
            // than from the process working directory.
            string startupAssemblyFilePath = Assembly.GetAssembly(typeof(Startup)).Location;
            string startupAssemblyDirectoryPath = Path.GetDirectoryName(startupAssemblyFilePath);
            ContentRootDirectoryPath = startupAssemblyDirectoryPath;
            // This path is only combined; it is not checked or created.
            WebRootDirectoryPath = Path.Combine(ContentRootDirectoryPath, "wwwroot");

            // This is an exact, case-sensitive match against "Development"; any other spelling
            // takes the second branch.
            if (environmentName == EnvironmentName.Development)
            {
                SerilogConfigurationFilePath = ResolveFilePath("serilogsettings.json", ContentRootDirectoryPath);
                HostConfigurationFilePath = ResolveFilePath("hostsettings.json", ContentRootDirectoryPath);
                ConfigurationFilePath = ResolveFilePath("settings.json", ContentRootDirectoryPath);
                LicenceFilePath = ResolveFilePath("licence.dat", ContentRootDirectoryPath);
                SubjectFilePath = ResolveFilePath("subject.json", ContentRootDirectoryPath);
            }
            else
            {
                string commonApplicationDataDirectoryPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                string cyrorexDirectoryPath = Path.Combine(commonApplicationDataDirectoryPath, "CyroRex");
                string portosDirectoryPath = Path.Combine(cyrorexDirectoryPath, "PORTOS");
                // Configuration files fall back to PORTOS\API, while the licence and subject files
                // fall back to PORTOS itself.
                string apiDirectoryPath = Path.Combine(portosDirectoryPath, "API");
                SerilogConfigurationFilePath = ResolveFilePath("serilogsettings.json", ContentRootDirectoryPath, apiDirectoryPath);
                HostConfigurationFilePath = ResolveFilePath("hostsettings.json", ContentRootDirectoryPath, apiDirectoryPath);
                ConfigurationFilePath = ResolveFilePath("settings.json", ContentRootDirectoryPath, apiDirectoryPath);
                LicenceFilePath = ResolveFilePath("licence.dat", ContentRootDirectoryPath, portosDirectoryPath);
                SubjectFilePath = ResolveFilePath("subject.json", ContentRootDirectoryPath, portosDirectoryPath);
            }
        }

        public string ContentRootDirectoryPath { get; }
        public string WebRootDirectoryPath { get; }
        public string SerilogConfigurationFilePath { get; }
        public string HostConfigurationFilePath { get; }
        public string ConfigurationFilePath { get; }
        public string LicenceFilePath { get; }
        public string SubjectFilePath { get; }

        private static string ResolveFilePath(string fileName, params string[] directories)
        {
            if (string.IsNullOrWhiteSpace(fileName)) throw new ArgumentException("Invalid file name.", nameof(fileName));
            // A single directory is allowed; in Development each file therefore resolves to the
            // assembly folder whether or not it exists there.
            if (directories == null || directories.Length == 0) throw new ArgumentException("At least one directory must be provided.", nameof(directories));

            string solutionLevelFilePath = null;
            bool generatePath = true;
            foreach (var directoryPath in directories)
            {
                solutionLevelFilePath = Path.Combine(directoryPath, fileName);
                if (File.Exists(solutionLevelFilePath))
                {
                    generatePath = false;
                    break;
                }
            }

            if (generatePath)
            {
                // Example: with settings.json in neither directory, the result is the API folder
                // path plus settings.json. CreateDirectory makes any missing folders along that
                // path and does not fail when they already exist.
                Directory.CreateDirectory(Path.GetDirectoryName(solutionLevelFilePath));
            }

            return solutionLevelFilePath;
        }
    }
}
