namespace CyroRex.Solari;

/// <summary>
/// Runs an action when disposed, once.
/// </summary>
public class DisposeAction : IDisposable
{
    private Action? action;

    public DisposeAction(Action action)
    {
        this.action = action ?? throw new ArgumentNullException(nameof(action));
    }

    public void Dispose()
    {
        Interlocked.Exchange(ref action, null)?.Invoke();
    }
}
