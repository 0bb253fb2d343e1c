/*
 * Wraps a non-generic enumerator so it can be consumed as a typed IEnumerator<T>, casting each
 * element when Current is read and forwarding movement to the inner enumerator.
 */
using System.Collections;
using System.Collections.Generic;

namespace CyroRex.NData
{
    internal class CastableEnumerator<T> : IEnumerator<T>
    {
        private readonly IEnumerator enumerator;

        public CastableEnumerator(IEnumerator enumerator)
        {
            this.enumerator = enumerator ?? throw new System.ArgumentNullException(nameof(enumerator));
        }

        public T Current
        {
            get
            {
                // The cast runs on every read, so an element that is not a T throws
                // InvalidCastException at that point, not when it is reached.
                return (T)enumerator.Current;
            }
        }

        object IEnumerator.Current
        {
            get { return enumerator.Current; }
        }

        /// <summary>
        /// Does nothing; the inner enumerator is not disposed.
        /// </summary>
        public virtual void Dispose()
        {
        }

        public bool MoveNext()
        {
            return enumerator.MoveNext();
        }

        public void Reset()
        {
            enumerator.Reset();
        }
    }
}
