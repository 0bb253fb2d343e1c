namespace WellaLio.Core.Data
{
    /// <summary>
    /// Peek never removes an item; on an empty queue it throws instead of returning null, because
    /// null is a valid item.
    /// </summary>
    public interface IReadOnlyQueue : System.Collections.IEnumerable
    {
        /// <summary>
        /// Gets the number of elements contained in the System.Collections.Queue`1.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Returns the object at the beginning of the System.Collections.Queue`1 without
        /// removing it.
        /// </summary>
        /// <returns>
        /// The object at the beginning of the System.Collections.Queue`1.
        /// </returns>
        /// <exception cref="System.InvalidOperationException">The System.Collections.Queue`1 is empty.</exception>
        object Peek();
    }
}
