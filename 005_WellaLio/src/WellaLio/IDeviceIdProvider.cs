/*
 * Disposable provider that gets the device identifier asynchronously and supports cancellation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio
{
    public interface IDeviceIdProvider : IDisposable
    {
        Task<DeviceId> GetDeviceIdAsync(
            CancellationToken cancellationToken = default);
    }

}
