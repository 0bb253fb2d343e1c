/*
 * Supplies a fixed options value through the IOptionsMonitor interface; the value never changes
 * after construction.
 */
using Microsoft.Extensions.Options;

namespace CyroRex.Expose.Net;

#nullable enable

internal sealed class OptionsMonitor<T> : IOptionsMonitor<T>
{
    public OptionsMonitor(T options)
    {
        CurrentValue = options ?? throw new ArgumentNullException(nameof(options));
    }

    public T CurrentValue { get; }

    public T Get(string? name)
    {
        // Only the unnamed (null or empty) options are supported; any other name throws
        // NotImplementedException.
        if (!string.IsNullOrEmpty(name)) throw new NotImplementedException();
        return CurrentValue;
    }

    public IDisposable OnChange(Action<T, string?> listener)
    {
        // Since the value never changes, the listener is not kept and the returned handle does
        // nothing when disposed.
        return new DelegateDisposable(() => { });
    }
}
