using System.Collections;
using App.Printing.Storage;
using Messages;

namespace App.Transport;

/// <summary>
/// Enumerates the log records from a start address onwards, one record after the other, until a block holds no
/// record or the card has no further block. Unlike AddressRangeEnumerator it has no upper limit.
/// </summary>
internal sealed class RecordForwardEnumerator : IEnumerator<Record2>
{
    private readonly IBlockDevice _translator;
    private readonly BlockAddress _start;

    private BlockAddress _from;
    private Record2? _current;

    public RecordForwardEnumerator(IBlockDevice translator, BlockAddress start)
    {
        this._translator = translator ?? throw new ArgumentNullException(nameof(translator));
        this._start = start;
        this._from = start;
    }

    public Record2 Current => _current ?? throw new InvalidOperationException();

    object IEnumerator.Current => this.Current;

    public bool MoveNext()
    {
        BlockData data;

        try
        {
            data = this._translator.ReadBlock(this._from);

            if (!RecordFormat.TryReadLength(data, out var dataLength))
                return false;

            var blocksCount = RecordFormat.GetBlockCount(dataLength);
            if (blocksCount > 1)
                data = this._translator.ReadBlocks(this._from, blocksCount);
        }
        catch (ArgumentOutOfRangeException)
        {
            // The record would reach past the card's last block.
            return false;
        }

        if (!RecordFormat.TryParse(out var entry, data))
            return false;

        this._current = new Record2(this._from, entry);
        this._from = this._current.NextAddress;
        return true;
    }

    public void Reset()
    {
        this._from = this._start;
        this._current = null;
    }

    public void Dispose()
    {
        // no-op
    }
}
