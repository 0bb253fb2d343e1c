/*
 * Keeps the live message awaiters and offers each incoming message to those whose filter accepts
 * it. Adding an awaiter subscribes to its Completed event, and completion removes and disposes it,
 * so finished awaiters leave the list on their own. List access goes through one lock, and
 * enumeration walks a snapshot.
 */
using CommunityToolkit.Diagnostics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.WebSockets
{
    internal sealed class WebSocketMessageAwaiters : IEnumerable<WebSocketMessageAwaiter>, IDisposable
    {
        private bool _disposed;

        public WebSocketMessageAwaiters()
        {
            Items = new List<WebSocketMessageAwaiter>();
            SyncRoot = new object();
        }

        private IList<WebSocketMessageAwaiter> Items { get; }

        private object SyncRoot { get; }

        public bool Invoke(WebSocketMessage message)
        {
            lock (SyncRoot)
            {
                // Disposed or completed awaiters are skipped; exclusive ones come first, then
                // higher Priority, with a null Priority sorting after any number. Example:
                // exclusive A, B with priority 2 and C with none are tried as A, B, C.
                var list = Items
                    .Where(i => i is not null && !i.IsDisposed && !i.IsCompleted && i.Filter(message))
                    .OrderByDescending(i => i.IsExclusive)
                    .ThenByDescending(i => i.Priority)
                    .ToArray();

                var privateAwaiterIsPresent = false;

                foreach (var item in list)
                {
                    if (item.TryReceive(message))
                    {
                        // The first exclusive awaiter to take the message ends delivery and
                        // cancels every matched candidate in the list.
                        if (item.IsExclusive)
                        {
                            foreach (var candidate in list)
                            {
                                candidate.TryCancel();
                            }

                            return true;
                        }

                        if (item.IsPrivate)
                        {
                            privateAwaiterIsPresent = true;
                        }
                    }
                }

                // True when any private awaiter received the message; false when none matched or
                // only non-private ones received it.
                return privateAwaiterIsPresent;
            }
        }

        public bool Add(WebSocketMessageAwaiter awaiter)
        {
            Guard.IsNotNull(awaiter, nameof(awaiter));

            if (awaiter.IsCompleted)
            {
                return false;
            }

            // Pairs with the unsubscribe in Remove, so an awaiter removed by hand no longer
            // triggers OnCompleted.
            awaiter.Completed += OnCompleted;

            lock (SyncRoot)
            {
                Items.Add(awaiter);
                return true;
            }
        }

        public bool Remove(WebSocketMessageAwaiter awaiter)
        {
            lock (SyncRoot)
            {
                if (Items.Remove(awaiter))
                {
                    awaiter.Completed -= OnCompleted;
                    return true;
                }
            }

            return false;
        }

        public IEnumerator<WebSocketMessageAwaiter> GetEnumerator()
        {
            lock (SyncRoot)
            {
                return Items.ToList().GetEnumerator();
            }
        }

        private void OnCompleted(object? sender, EventArgs args)
        {
            var awaiter = (WebSocketMessageAwaiter)sender!;
            Remove(awaiter);
            awaiter.Dispose();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
            if (_disposed) return;

            lock (SyncRoot)
            {
                // Iterates a copy because disposing an awaiter can cancel it synchronously, and
                // its Completed handler calls Remove on this same list, reentering the lock on
                // this thread.
                foreach (var item in Items.ToList())
                {
                    item.Dispose();
                }

                Items.Clear();
            }

            _disposed = true;
        }
    }
}
