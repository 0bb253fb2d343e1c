namespace Assertions;

/// <summary>
/// Settings of a <see cref="ReceiptClient"/>: the endpoint kind it is bound to (null accepts every cash register code's
/// environment) and the response timeout in milliseconds (null takes the client's default).
/// </summary>
internal sealed class ReceiptClientOptions
{
    public ReceiptClientOptions(EndpointKind? environment)
    {
        Environment = environment;
    }

    public EndpointKind? Environment { get; }

    public int? Timeout { get; set; }

    /// <summary>The e-Kasa service address that replaces the one chosen by the cash register code (null keeps it).</summary>
    public Uri? ServiceUrl { get; set; }

    public static ReceiptClientOptions CreateDefault() => new ReceiptClientOptions(null);
}
