namespace CyroRex.Expose.Net;

/// <summary>
/// Processes one queued entry.
/// </summary>
public delegate Task QueueEntryProcessAsyncDelegate<in TEntry>(TEntry entry, CancellationToken cancellationToken);
