/*
 * Contract for a service that does cancellable asynchronous startup work.
 */
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.API.AsyncInitialization
{
    public interface IAsyncInitializer
    {
        Task InitializeAsync(
            CancellationToken cancellationToken = default);
    }
}
