namespace WellaLio.Core.Data
{
    /// <summary>
    /// Peek reads the head without changing Count; an empty queue throws InvalidOperationException
    /// rather than returning default(T).
    /// </summary>
    public interface IReadOnlyQueue<T> : System.Collections.Generic.IReadOnlyCollection<T>, System.Collections.Generic.IEnumerable<T>, System.Collections.IEnumerable
    {
        /// <summary>
        /// Returns the object at the beginning of the System.Collections.Queue`1 without
        /// removing it.
        /// </summary>
        /// <returns>
        /// The object at the beginning of the System.Collections.Queue`1.
        /// </returns>
        /// <exception cref="System.InvalidOperationException">The System.Collections.Queue`1 is empty.</exception>
        T Peek();
    }
}
