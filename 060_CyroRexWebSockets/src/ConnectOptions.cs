namespace CyroRex.WebSockets;

internal class ConnectOptions
{
    /// <summary>
    /// Force defaults to false; only isManual must always be given.
    /// </summary>
    public ConnectOptions(bool isManual, bool force = false)
    {
        IsManual = isManual;
        Force = force;
    }

    /// <summary>
    /// Gets a value indicating whether the connect should be executed as a result of user interaction.
    /// </summary>
    public bool IsManual { get; init; }

    /// <summary>
    /// Gets a value indicating whether the connect should be executed if the socket is already open.
    /// </summary>
    public bool Force { get; init; }

    /// <summary>
    /// Formats as "[ConnectOptions]: IsManual = True, Force = False".
    /// </summary>
    public override string ToString() => $"[{nameof(ConnectOptions)}]: {nameof(IsManual)} = {IsManual}, {nameof(Force)} = {Force}";
}
