/*
 * Combines several change tokens into one that signals once, when the first inner token fires, and
 * then runs the callbacks registered on it at that moment. Subscriptions to the inner tokens are
 * created when the first callback registers and disposed when the last one unregisters. The
 * handler list and the shared subscription field change together under a lock on that list. Each
 * registration returns a disposable tied to that registration.
 */
using CyroRex.Collections.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Primitives;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.Server
{
    public class AggregateActiveChangeToken : IChangeToken, IDisposable
    {
        private readonly IReadOnlyList<IChangeToken> changeTokens;

        private readonly IList<Tuple<Action<object>, object>> handlers;

        private IDisposable subscription;

        public AggregateActiveChangeToken(params IChangeToken[] changeTokens)
        {
            if (changeTokens is null)
            {
                throw new ArgumentNullException(nameof(changeTokens));
            }

            // Inner tokens must push callbacks, because this token learns of changes only through
            // them and never polls HasChanged. An empty array passes this check and yields a token
            // that never changes.
            if (changeTokens.Any(i => !i.ActiveChangeCallbacks))
            {
                throw new ArgumentException($"All of the provided change tokens must be active.", nameof(changeTokens));
            }

            this.changeTokens = changeTokens.ToReadOnlyCollection();
            this.handlers = new List<Tuple<Action<object>, object>>();
        }

        public bool HasChanged { get; private set; }

        public bool ActiveChangeCallbacks => true;

        public IDisposable RegisterChangeCallback(Action<object> callback, object state)
        {
            lock(this.handlers)
            {
                // Only the registration that takes the list from empty to one entry subscribes to
                // the inner tokens; later registrations reuse that subscription.
                if(!this.handlers.Any())
                {
                    // The state of the first registration is the one passed to OnChanged; each
                    // handler receives its own stored state.
                    var subscriptions = this.changeTokens.Select(
                        changeToken => changeToken.RegisterChangeCallback(OnChanged, state)
                    ).ToArray();

                    this.subscription = new AggregateDisposable(subscriptions);
                }

                var registration = new Tuple<Action<object>, object>(callback, state);

                this.handlers.Add(registration);
                return new DisposableHandlerInvoker(() => this.Unsubscribe(registration));
            }
        }

        private void Unsubscribe(Tuple<Action<object>, object> registration)
        {
            lock (this.handlers)
            {
                // Tuple equality compares callback and state, so identical registrations are
                // interchangeable here. The inner subscription is dropped only when the list
                // becomes empty, and a later registration subscribes again.
                if(this.handlers.Remove(registration))
                {
                    if(!this.handlers.Any())
                    {
                        this.subscription.Dispose();
                        this.subscription = null;
                    }
                }
            }
        }

        private void OnChanged(object state)
        {
            // Handlers run for the first inner change only; later signals from any inner token
            // find HasChanged already true.
            if(!this.HasChanged)
            {
                this.HasChanged = true;

                this.InvokeHandlers(state);
            }
        }

        private void InvokeHandlers(object state)
        {
            lock (this.handlers)
            {
                // Iterating a copy lets a handler unsubscribe during the loop: the lock is
                // reentrant on this thread, and the list is never enumerated while it changes.
                foreach (var handler in this.handlers.ToArray())
                {
                    handler.Item1(handler.Item2);
                }
            }
        }

        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    this.subscription?.Dispose();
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
