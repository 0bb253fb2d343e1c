/*
 * Finds records within a window of blocks whose end is exclusive, without assuming that a record
 * starts at the cursor. Each MoveNext reads blocks one at a time from the cursor. After each read
 * it tries to parse a record that starts at each block read so far and ends at the newest one. The
 * first match becomes Current, and the cursor moves past it.
 */
using System.Collections;
using System.Runtime.InteropServices;
using Messages;
using App.Printing.Storage;

namespace App.Transport;

/// <summary>
/// Represents an enumerator that allows iterating over log records within a limited range of addresses.
/// </summary>
internal sealed class AddressWindowEnumerator : IEnumerator<Record2>
{
    private BlockAddress _from;
    private Record2? _current;

    private readonly IBlockDevice _translator;
    private readonly BlockAddress _initialFrom;

    public AddressWindowEnumerator(IBlockDevice translator, BlockAddress start, BlockAddress until)
    {
        this._translator = translator ?? throw new ArgumentNullException(nameof(translator));

        this._initialFrom = start;
        this._until = until;
        if (start > this._until)
        {
            throw new ArgumentOutOfRangeException(
                nameof(start),
                $"{Strings.StartRecordIsNewerPrefix()}{start}{Strings.StartRecordIsNewerInfix()}{this._until}{Strings.StartRecordIsNewerSuffix()}"
            );
        }
        this._from = start;
    }

    public Record2 Current => _current ?? throw new InvalidOperationException(Strings.NotPositionedAtRecordInRange());

    object IEnumerator.Current => this.Current;

    /// <summary>
    /// Exclusive end of the window; no block at or after it is read.
    /// </summary>
    private readonly BlockAddress _until;

    public bool MoveNext()
    {
        var from = this._from;
        // Example: cursor 10 and end 14 allow reads of blocks 10 to 13. When the cursor equals the
        // end, nothing is read and MoveNext returns false.
        var blockCount = this._until - from;

        var temp = new List<BlockData>();

        for (var dx = 0; (BlockAddress)dx < blockCount; dx++)
        {
            var address = from + dx;

            var block = this._translator.ReadBlock(address);

            temp.Add(block);

            var data = CollectionsMarshal.AsSpan(temp);

            for (var ix = 0; ix <= dx; ix++)
            {
                // Earlier start indexes are tried first, so the result is the earliest start among
                // the records ending at the newest block.
                var candidate = data[ix..];

                if (RecordFormat.TryParse(out var header, candidate))
                {
                    var actualAddress = from + ix;

                    this._current = new Record2(actualAddress, header);

                    // candidate.Length counts blocks, so the cursor moves to the block after the
                    // record.
                    this._from = actualAddress + candidate.Length;

                    return true;
                }
            }
        }

        // The cursor is left unchanged when nothing parses, so a later call scans the same blocks
        // again.
        return false;
    }

    public void Reset()
    {
        this._from = this._initialFrom;
        this._current = null;
    }

    public void Dispose()
    {
        // no-op
    }
}
