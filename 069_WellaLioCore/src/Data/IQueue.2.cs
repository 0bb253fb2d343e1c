namespace WellaLio.Core.Data
{
    /// <summary>
    /// Generic counterpart of IQueue; Dequeue on an empty queue throws InvalidOperationException,
    /// so check Count or use Peek under the same lock first.
    /// </summary>
    public interface IQueue<T> : System.Collections.Generic.IReadOnlyCollection<T>, System.Collections.Generic.IEnumerable<T>, System.Collections.IEnumerable, System.Collections.ICollection, IReadOnlyQueue<T>
    {
        void Enqueue(T item);
        //
        // Summary:
        //     Removes and returns the object at the beginning of the System.Collections.Queue`1.
        //
        // Returns:
        //     The object that is removed from the beginning of the System.Collections.Queue`1.
        //
        // Exceptions:
        //   T:System.InvalidOperationException:
        //     The queue is empty.
        T Dequeue();
    }
}
