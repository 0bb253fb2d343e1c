namespace CyroRex.SwissbitWormApi;

public interface IWormApiMemoryStatus
{
    uint SerialNumber { get; }

    int UsedBlocksCount { get; }

    /// <summary>
    /// Null when the card holds no entry.
    /// </summary>
    WormApiAddress? LastEntryStartAddress { get; }

    string CustomizationIdentifier { get; }

    WormApiCardId CardId { get; }
}

/// <summary>
/// The identification the card reports: application, manufacturer, product name and revision.
/// </summary>
public sealed record WormApiCardId(string ApplicationId, byte ManufacturerId, string ProductName, Version ProductRevision);
