namespace WellaLio;

public sealed partial class Client
{
    /// <summary>
    /// Progress of the one-off loading of pending and failed requests (the two queue item states
    /// the client keeps): not started, running, or done.
    /// </summary>
    private enum ConnectionState
    {
        NotStarted,
        InProgress,
        Completed
    }
}
