namespace WellaLio.Core.Data
{
    /// <summary>
    /// Combines the peek-only view with ICollection, so Count comes from both bases and must give
    /// the same value.
    /// </summary>
    public interface IQueue : IReadOnlyQueue, System.Collections.ICollection
    {
        // Summary:
        //     Adds an object to the end of the System.Collections.Queue.
        //
        // Parameters:
        //   item:
        //     The System.Object to add to the System.Collections.Queue. The value can be null.
        void Enqueue(object item);
        //
        // Summary:
        //     Removes and returns the object at the beginning of the System.Collections.Queue.
        //
        // Returns:
        //     The object that is removed from the beginning of the System.Collections.Queue.
        //
        // Exceptions:
        //   T:System.InvalidOperationException:
        //     The queue is empty.
        object Dequeue();
    }
}
