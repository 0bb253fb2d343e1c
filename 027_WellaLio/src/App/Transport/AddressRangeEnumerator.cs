/*
 * Walks records forward from a start address. Each step parses one record at the cursor and jumps
 * to that record's NextAddress. It stops at the first address past the limit or at the first place
 * where no record parses. TryReadRecordRange rejects multi-block records that would reach past the
 * limit.
 */
using System.Collections;
using Annotations;
using Messages;

namespace App.Transport;

/// <summary>
/// Represents an enumerator that allows iterating over log records from a start address up to a limit address.
/// </summary>
internal sealed class AddressRangeEnumerator : IEnumerator<Record2>
{
    private readonly IBlockDevice _translator;
    /// <summary>
    /// The limit: the highest block a record may start at or occupy.
    /// </summary>
    private readonly BlockAddress _initialFrom;
    private readonly BlockAddress _start;

    private BlockAddress _from;
    private Record2? _current;

    public AddressRangeEnumerator(IBlockDevice translator, BlockAddress from, BlockAddress start = default)
    {
        this._translator = translator ?? throw new ArgumentNullException(nameof(translator));

        this._initialFrom = from;
        // The start may equal the limit but not exceed it.
        if (start > this._initialFrom)
        {
            throw new ArgumentOutOfRangeException(
                nameof(start),
                $"{Strings.StartRecordIsNewerPrefix()}{start}{Strings.StartRecordIsNewerInfix()}{this._initialFrom}{Strings.StartRecordIsNewerSuffix()}"
            );
        }
        this._start = start;

        this._from = start;
    }

    public Record2 Current => _current ?? throw new InvalidOperationException(Strings.NotPositionedAtValidRecord());

    object IEnumerator.Current => this.Current;

    public bool MoveNext()
    {
        if (this._from > this._initialFrom)
        {
            return false;
        }

        if (this._translator.TryReadRecordRange(this._from, this._initialFrom, out var record))
        {
            this._current = record;
            // Moving to NextAddress skips the blocks of the record just read.
            this._from = record.NextAddress;
            return true;
        }

        return false;
    }

    public void Reset()
    {
        // Current throws again until the next successful MoveNext.
        this._from = this._start;
        this._current = null;
    }

    public void Dispose()
    {
        // no-op
    }
}
