/*
 * Wraps System.Threading.Timer under a name and logs each tick, change and disposal at trace or
 * debug level. On each tick the wrapper marks itself elapsed, raises Elapsed and then runs the
 * optional callback, both on the timer's thread-pool thread. Change clears the elapsed flag and
 * reschedules. Both dispose paths raise Disposing before releasing the inner timer and Disposed
 * after it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace CyroRex.WebSockets;

internal class Timer : IDisposable, IAsyncDisposable
{
    private readonly TimerCallback? _callback;
    private readonly System.Threading.Timer _timer;
    private readonly ILogger _logger;

    public event EventHandler<object?>? Elapsed;   
    public event EventHandler? Changed;
    public event EventHandler? Disposing;
    public event EventHandler? Disposed;

    public Timer(string name, ILogger? logger = default) 
        : this(name, null, logger) 
    { }

    public Timer(string name, TimerCallback? callback, ILogger? logger = default) 
        : this(name, callback, null, logger) 
    { }

    /// <summary>
    /// An infinite due time and period create the timer stopped, so it fires only after Change
    /// supplies real times.
    /// </summary>
    public Timer(string name, TimerCallback? callback, object? state, ILogger? logger = default) 
        : this(name, callback, state, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan, logger) 
    { }

    public Timer(string name, TimerCallback? callback, object? state, TimeSpan dueTime, TimeSpan period, ILogger? logger = default)
    {
        Name  = name;
        IsElapsed = false;
        _callback = callback;
        // A null logger falls back to a no-op logger, so later log calls need no null checks.
        _logger = logger ?? NullLogger.Instance;
        _timer = new System.Threading.Timer(OnTimerElapsed, state, dueTime, period);
    }

    public string Name { get; }
    
    public bool IsElapsed { get; private set; }   
    
    public bool IsDisposed { get; private set; }

    private void OnTimerElapsed(object? state)
    {
        _logger.LogTrace("Timer {Name} elapsed at {Now}", string.IsNullOrEmpty(Name) ? "(no name)" : $"'{Name}'", DateTime.UtcNow);
        // This is set before the handlers run, so Elapsed subscribers and the callback already see
        // IsElapsed as true.
        IsElapsed = true;
        Elapsed?.Invoke(this, state);
        _callback?.Invoke(state);
    }

    public void Change(TimeSpan dueTime, TimeSpan period, bool emitEvent = true)
    {
        ThrowIfDisposed();
        // Each reschedule starts with the flag cleared, and the next tick sets it again.
        IsElapsed = false;
        _logger.LogTrace("Changed {Name} timer DueTime: {DueTime}, Period: {Period} at {Now}", string.IsNullOrEmpty(Name) ? "(no name)" : $"'{Name}'", dueTime, period, DateTime.UtcNow);
        _timer.Change(dueTime, period);
        
        if (emitEvent)
            Changed?.Invoke(this, EventArgs.Empty);
    }

    public void Dispose()
    {
        // A call made after disposal has finished returns early without raising either event
        // again.
        if (IsDisposed) { return; }
        
        Disposing?.Invoke(this, EventArgs.Empty);
        _timer.Dispose();
        _logger.LogDebug("Timer {Name} disposed", string.IsNullOrEmpty(Name) ? "(no name)" : $"'{Name}'");
        IsDisposed = true;
        Disposed?.Invoke(this, EventArgs.Empty);
    }

    public async ValueTask DisposeAsync()
    {
        if (IsDisposed) { return; }

        Disposing?.Invoke(this, EventArgs.Empty);
        await _timer.DisposeAsync();
        IsDisposed = true;
        Disposed?.Invoke(this, EventArgs.Empty);
    }

    private void ThrowIfDisposed()
    {
        if (IsDisposed)
            throw new ObjectDisposedException(GetType().Name);
    }
}
