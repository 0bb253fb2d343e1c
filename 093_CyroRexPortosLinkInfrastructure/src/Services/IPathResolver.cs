/*
 * Supplies file system locations as strings: the configuration file, the modules and logs
 * directories, and the rolling log file name format.
 */
namespace CyroRex.Portos.Link.Infrastructure.Services
{
    public interface IPathResolver
    {
        string ConfigurationFilePath { get; }

        string ModulesDirectoryPath { get; }

        string LogsDirectoryPath { get; }
        
        string LogsRollingFileNameFormat { get; }
    }
}
