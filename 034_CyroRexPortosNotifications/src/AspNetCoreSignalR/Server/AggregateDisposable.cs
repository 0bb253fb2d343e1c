/*
 * Bundles a fixed set of disposables so that one Dispose call disposes each of them in array
 * order, and any later call does nothing.
 */
using System;
using System.Collections.Generic;
using CyroRex.Collections.Extensions;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.Server
{
    internal class AggregateDisposable : IDisposable
    {
        private readonly IReadOnlyList<IDisposable> disposables;

        public AggregateDisposable(params IDisposable[] disposables)
        {
            // A null array is rejected here. An empty array is accepted, and its Dispose then has
            // nothing to do.
            var collection = disposables?.ToReadOnlyCollection();
            if (collection is null)
            {
                throw new ArgumentNullException(nameof(disposables));
            }

            this.disposables = collection;
        }


        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    foreach (var disposable in this.disposables)
                    {
                        disposable.Dispose();
                    }
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
