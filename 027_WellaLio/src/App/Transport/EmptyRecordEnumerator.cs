using System.Collections;

namespace App.Transport;

/// <summary>
/// The enumerator of a card that holds no record.
/// </summary>
internal sealed class EmptyRecordEnumerator : IEnumerator<Record2>
{
    public static EmptyRecordEnumerator Instance { get; } = new();

    private EmptyRecordEnumerator()
    {
    }

    public Record2 Current => throw new InvalidOperationException();

    object IEnumerator.Current => Current;

    public bool MoveNext() => false;

    public void Reset()
    {
    }

    public void Dispose()
    {
    }
}
