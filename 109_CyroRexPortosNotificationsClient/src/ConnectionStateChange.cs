namespace CyroRex.Portos.Notifications.Client;

/// <summary>
/// Provides data for the ConnectionStateChanged event.
/// </summary>
public sealed class ConnectionStateChange
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ConnectionStateChange"/> class for
    /// the specified current and previous states.
    /// </summary>
    /// <param name="newState">The new (current) state.</param>
    /// <param name="oldState">The previous state.</param>
    public ConnectionStateChange(ConnectionState newState, ConnectionState oldState)
    {
        // Both states are stored exactly as given, and they may be equal when the state goes from
        // Reconnecting to Reconnecting again on a later attempt.
        this.NewState = newState;
        this.OldState = oldState;
    }

    /// <summary>
    /// The new (current) state.
    /// </summary>
    public ConnectionState NewState { get; }

    /// <summary>
    /// The previous state.
    /// </summary>
    public ConnectionState OldState { get; }
}
