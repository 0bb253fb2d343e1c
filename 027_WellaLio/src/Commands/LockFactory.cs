/*
 * Ties a change to a request tracker to a scope object that decides whether the change is kept.
 * OpenSyncScope looks at the stored entry. A registration is tracked at once, a processed response
 * has its requests taken by UUID, and any other entry gets a scope whose methods do nothing. The
 * ItemSyncScope remembers what was done: Complete keeps the change, while Commit, or Dispose
 * without Complete, untracks the registration and hands the taken requests back through
 * TrackRange. Once Commit or Dispose has run, further Complete or Commit calls throw.
 */
using System;
using System.Collections.Generic;
using App.Printing.Storage;
using BlockStorage;
using CyroRex.EET.Base.Properties;

namespace Commands
{
    internal static class LockFactory
    {
        public static LockHandle OpenSyncScope(this RequestTracker etržbyConcurrentIndex, StorageEntry model)
        {
            // Both locals start null, so the scope receives only one of them set: the new
            // registration key or the taken list.
            Request concurrencyRequestIdentifier = null;
            IReadOnlyList<Request> list = null;

            if (model is RegistrationBase addRequest)
            {
                concurrencyRequestIdentifier = new Request(addRequest.OriginUUID, addRequest.UUID);
                etržbyConcurrentIndex.Track(concurrencyRequestIdentifier);
            }
            else if (model is ResponseBase processedRequest && processedRequest.IsProcessed)
            {
                list = etržbyConcurrentIndex.TakeByUuid(processedRequest.RequestUUID);
            }
            else
            {
                // NOTE: nothing to remove
                return new EmptySyncScope();
            }

            return new ItemSyncScope(etržbyConcurrentIndex, concurrencyRequestIdentifier, list);
        }

        private class EmptySyncScope : LockHandle, IDisposable
        {
            public void Complete()
            {
            }

            public void Commit()
            {
            }

            public void Dispose()
            {
            }
        }

        private class ItemSyncScope : LockHandle, IDisposable
        {
            /// <summary>
            /// commit is set only by Complete; disposed is set by Commit or DisposeCore, and
            /// CheckNotDisposed checks it.
            /// </summary>
            private bool commit;
            private bool disposed;

            private readonly RequestTracker etržbyConcurrentIndex;

            private readonly Request addRequest;
            private readonly IReadOnlyList<Request> processedRequest;

            public ItemSyncScope(RequestTracker etržbyConcurrentIndex,
                Request addRequest = null,
                IReadOnlyList<Request> processedRequest = null)
            {
                this.etržbyConcurrentIndex = etržbyConcurrentIndex ?? throw new ArgumentNullException(nameof(etržbyConcurrentIndex));
                this.addRequest = addRequest;
                this.processedRequest = processedRequest;
            }

            public void Complete()
            {
                this.CheckNotDisposed();

                this.commit = true;
            }

            /// <summary>
            /// Reverts the tracker changes made in OpenSyncScope and throws if Complete was already
            /// called. Setting disposed at the end makes a second Commit throw
            /// ObjectDisposedException.
            /// </summary>
            public void Commit()
            {
                this.CheckNotDisposed();

                if (this.commit)
                {
                    throw new InvalidOperationException(Resources.T_RequestIndexerTransactionHasAlreadyBeenCommitted);
                }

                if (this.addRequest != null)
                {
                    this.etržbyConcurrentIndex.Untrack(this.addRequest);
                }
                if (this.processedRequest != null)
                {
                    this.etržbyConcurrentIndex.TrackRange(this.processedRequest);
                }

                this.disposed = true;
            }

            protected virtual void DisposeCore(bool disposing)
            {
                if (!this.disposed)
                {
                    // Only an explicit dispose without a prior Complete reverts. After Complete,
                    // the tracker keeps its changes. If Commit already ran, disposed is already
                    // true, so nothing runs twice.
                    if (disposing && !this.commit)
                    {
                        this.Commit();
                    }

                    this.disposed = true;
                }
            }

            public void Dispose()
            {
                this.DisposeCore(disposing: true);
                GC.SuppressFinalize(this);
            }

            private void CheckNotDisposed()
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException(this.GetType().FullName);
                }
            }
        }
    }
}
