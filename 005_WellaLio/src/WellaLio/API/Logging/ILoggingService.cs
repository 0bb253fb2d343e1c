/*
 * Creates an archive of the logs and returns a string for it.
 */
using WellaLio.API.Configuration;

namespace WellaLio.API.Logging
{
    public interface ILoggingService
    {
        string CreateLogsArchive();
    }
}
