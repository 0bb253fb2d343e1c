using ChduLite.Initialization;
using Messages;

namespace App.Transport;

/// <summary>
/// The status block a Swissbit WORM card (or its emulator) reports: its identity, how many blocks are written and
/// where the last completed transaction starts. Blocks are written in order from address zero.
/// </summary>
internal interface CardStatus
{
    ICardIdentifier CardId { get; }

    BlockAddress WormSizeInBlocks { get; }

    BlockAddress NextWriteAddress { get; }

    int UsedBlocksCount { get; }

    BlockAddress? MaxUsedAddress { get; }

    bool IsFused { get; }

    bool Has32BitPayload { get; }

    uint FirmwareVersion { get; }

    BlockAddress? LastSuccessfulTransactionStartAddress { get; }

    /// <summary>A card with no written block holds no record and no stored state.</summary>
    bool IsCardEmpty => UsedBlocksCount == 0;
}
