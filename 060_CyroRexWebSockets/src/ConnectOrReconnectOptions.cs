namespace CyroRex.WebSockets;

internal class ConnectOrReconnectOptions : ConnectOptions
{
    /// <summary>
    /// connectOrFail and force both default to false; isManual must always be given.
    /// </summary>
    public ConnectOrReconnectOptions(bool isManual, bool connectOrFail = false, bool force = false) : base(isManual, force)
    {
        ConnectOrFail = connectOrFail;
    }

    /// <summary>
    /// Gets a value indicating whether the connection attempt should fail in case of an error.
    /// </summary>
    public bool ConnectOrFail { get; init; }

    public override string ToString() => $"[{nameof(ConnectOptions)}]: {nameof(IsManual)} = {IsManual}, {nameof(Force)} = {Force}, {nameof(ConnectOrFail)} = {ConnectOrFail}";
}
