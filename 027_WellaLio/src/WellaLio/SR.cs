namespace WellaLio;

/// <summary>
/// Separators of the texts the domain values print.
/// </summary>
internal static class SR
{
    /// <summary>Between year, month and number of a receipt id, as the receipt number provider logs them (y/m/n).</summary>
    internal const string IdSeparator = "/";
}
