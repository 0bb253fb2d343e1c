/*
 * Lets a logging builder create loggers from an existing factory, so categories and filters come
 * from that factory.
 */
using Microsoft.Extensions.Logging;

namespace CyroRex.Expose.Net;

internal sealed class ForwardingLoggerProvider : ILoggerProvider
{
    private readonly ILoggerFactory _factory;

    public ForwardingLoggerProvider(ILoggerFactory factory)
    {
        _factory = factory;
    }

    public ILogger CreateLogger(string categoryName)
    {
        return _factory.CreateLogger(categoryName);
    }

    /// <summary>
    /// The wrapped factory is not disposed here, since it belongs to the caller.
    /// </summary>
    void IDisposable.Dispose()
    {
    }
}
