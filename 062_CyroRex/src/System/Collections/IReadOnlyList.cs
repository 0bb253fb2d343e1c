namespace System.Collections
{
    // The non-generic read-only list that ReadOnlyCollection exposes: a count and indexed reads.
    internal interface IReadOnlyList : IEnumerable
    {
        int Count { get; }

        object this[int index] { get; }
    }
}
