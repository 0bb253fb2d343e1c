using App.Device;
using Messages;

namespace App.Transport;

/// <summary>
/// A log record read from a card: the address of its first block and the entry stored there.
/// </summary>
internal sealed class Record2
{
    public Record2(BlockAddress address, TransportMessage entry)
    {
        Address = address;
        Entry = entry ?? throw new ArgumentNullException(nameof(entry));
    }

    public BlockAddress Address { get; }

    public TransportMessage Entry { get; }

    /// <summary>The address right after the record's last block, where the next record starts.</summary>
    public BlockAddress NextAddress => Address + Entry.BlocksCount;
}
