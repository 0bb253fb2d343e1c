/*
 * Disposes a fixed group of disposables as one unit. The constructor copies the given sequence
 * into an array, and the first Dispose call disposes each entry in array order, while later calls
 * do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Portos.API
{
    public sealed class AggregateDisposable : IDisposable
    {
        private readonly IDisposable[] disposables;
        private bool disposed;

        public AggregateDisposable(IEnumerable<IDisposable> disposables)
        {
            if (disposables == null)
            {
                throw new ArgumentNullException(nameof(disposables));
            }

            // ToArray enumerates the source once here, so items added to or removed from it after
            // construction are not seen by Dispose.
            this.disposables = disposables.ToArray();
        }

        private void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                foreach (var disposable in disposables)
                {
                    disposable.Dispose();
                }
            }

            disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
