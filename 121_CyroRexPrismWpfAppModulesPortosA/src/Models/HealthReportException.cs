/*
 * Carries only a message for a health report entry, as a plain model rather than a thrown
 * exception.
 */
namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Models
{
    public sealed class HealthReportException
    {
        public HealthReportException(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }
}
