namespace DeviceDiscovery;

/// <summary>
/// What became of a bank transaction offered to the QR payment sessions.
/// </summary>
internal enum ProcessResult
{
    /// <summary>No live session waits for the transaction.</summary>
    Unhandled,

    /// <summary>The transaction was paid to another account than the session's merchant.</summary>
    Rejected,

    /// <summary>The transaction was added and the session's payment is complete.</summary>
    Completed,

    /// <summary>The transaction was added and the session still waits for more.</summary>
    Pending,
}
