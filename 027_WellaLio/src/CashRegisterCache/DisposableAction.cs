using System;

namespace CashRegisterCache;

/// <summary>
/// Runs an action when disposed, once however often it is disposed.
/// </summary>
internal sealed class DisposableAction : IDisposable
{
    private Action? action;

    public DisposableAction(Action action)
    {
        this.action = action ?? throw new ArgumentNullException(nameof(action));
    }

    public void Dispose()
    {
        var toRun = action;
        action = null;
        toRun?.Invoke();
    }
}
