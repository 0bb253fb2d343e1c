/*
 * Contract for a disposable command that runs asynchronously on a class-typed argument object.
 */
namespace CyroRex.Expose.Net.Client.Commands;

public interface IAsyncCommand<TArgs> : IDisposable where TArgs : class
{
    Task RunAsync(TArgs args, CancellationToken cancellationToken = default);
}
