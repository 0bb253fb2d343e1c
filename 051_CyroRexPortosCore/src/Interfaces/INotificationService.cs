/*
 * Raises notifications asynchronously, with one overload for resource-change requests and one for
 * license-activation requests.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Core.Interfaces
{
    public interface INotificationService
    {
        Task RaiseAsync(ResourceChangedNotificationRequest request, CancellationToken cancellationToken);
        Task RaiseAsync(LicenseActivatedNotificationRequest request, CancellationToken cancellationToken);
    }
}
