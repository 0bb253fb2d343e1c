/*
 * Hands out change tokens per cash register code that fire when the record repository inserts a
 * certificate or identity record for that code, or when its storage connection changes state. The
 * constructor subscribes to those repository events, and Dispose unsubscribes them. Each token is
 * single-use: when it fires, the provider drops it from its map, so the next GetChangeToken call
 * for that code creates a fresh, unchanged token. Firing a token sets HasChanged, then runs and
 * clears every callback registered on it.
 */
using Microsoft.Extensions.Primitives;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Records;
using WellaLio.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WellaLio.Application.Services
{
    internal sealed class RecordRepositorySubjectChangeTokenProvider
        : ISubjectChangeTokenProvider, IDisposable
    {
        /// <summary>
        /// Holds at most one pending token per code; a token is removed when it fires, so every
        /// entry here is one that has not changed yet.
        /// </summary>
        private readonly IDictionary<ORPCode, RecordRepositorySubjectChangeToken> orpChangeTokenMap;
        private readonly IRecordRepository recordRepository;
        private bool disposedValue;

        public RecordRepositorySubjectChangeTokenProvider(IRecordRepository recordRepository)
        {
            this.recordRepository = recordRepository ?? throw new ArgumentNullException(nameof(recordRepository));
            this.orpChangeTokenMap = new Dictionary<ORPCode, RecordRepositorySubjectChangeToken>();
            // These subscriptions stay active until Dispose, and the repository keeps a reference
            // to this instance until then.
            this.recordRepository.CertificateInserted += this.OnCertificateAdded;
            this.recordRepository.IdentityInserted += this.OnIdentityAdded;
            this.recordRepository.Connection.StateChanged += this.OnStorageConnectionStateChanged;
        }

        /// <summary>
        /// Two calls for code A return the same token. After an identity for A is inserted, the
        /// next call returns a new token whose HasChanged is false.
        /// </summary>
        public IChangeToken GetChangeToken(ORPCode cashRegisterCode)
        {
            lock (this.orpChangeTokenMap)
            {
                if (this.orpChangeTokenMap.TryGetValue(cashRegisterCode, out RecordRepositorySubjectChangeToken changeToken) == false)
                {
                    changeToken = new RecordRepositorySubjectChangeToken();
                    this.orpChangeTokenMap.Add(cashRegisterCode, changeToken);
                }

                return changeToken;
            }
        }

        private sealed class RecordRepositorySubjectChangeToken : IChangeToken
        {
            private readonly IList<RegisterChangeCallbackItem> registrations;

            public RecordRepositorySubjectChangeToken()
            {
                this.registrations = new List<RegisterChangeCallbackItem>();
            }

            /// <summary>
            /// Only ever moves from false to true, which is why the provider replaces fired tokens
            /// instead of reusing them.
            /// </summary>
            public bool HasChanged { get; private set; }

            public bool ActiveChangeCallbacks => true;

            /// <summary>
            /// A callback registered after the token has fired is stored but never run, because
            /// OnChanged does nothing once HasChanged is true.
            /// </summary>
            public IDisposable RegisterChangeCallback(Action<object> callback, object state)
            {
                RegisterChangeCallbackItem changeCallback;

                lock (this.registrations)
                {
                    changeCallback = new RegisterChangeCallbackItem(callback, state);
                    this.registrations.Add(changeCallback);
                }

                // Disposing the handle after the token fired finds nothing to remove, since the
                // list was already cleared.
                return new ActionDisposable(() => this.UnregisterChangeCallback(changeCallback));
            }

            private void UnregisterChangeCallback(RegisterChangeCallbackItem item)
            {
                lock (this.registrations)
                {
                    this.registrations.Remove(item);
                }
            }

            private sealed class RegisterChangeCallbackItem
            {
                public RegisterChangeCallbackItem(Action<object> callback, object state)
                {
                    this.Callback = callback 
                        ?? throw new ArgumentNullException(nameof(callback));

                    this.State = state;
                }

                public Action<object> Callback { get; }

                public object State { get; }
            }

            public void OnChanged()
            {
                // The flag is set before callbacks run, so a callback that reads the token sees it
                // as changed, and repeated calls do nothing.
                if (!this.HasChanged)
                {
                    this.HasChanged = true;
                    this.InvokeAndClearChangeCallbacks();
                }
            }

            private void InvokeAndClearChangeCallbacks()
            {
                lock (this.registrations)
                {
                    // Iterating a copy means that if a callback disposes its registration on the
                    // same thread, the list changes without breaking the enumeration.
                    foreach (var item in this.registrations.ToArray())
                    {
                        item.Callback(item.State);
                    }

                    this.registrations.Clear();
                }
            }
        }

        /// <summary>
        /// A connection state change is not tied to one code, so it fires every pending token.
        /// </summary>
        private void OnStorageConnectionStateChanged(
            object sender,
            RecordRepositoryConnectionStateChange e) => this.OnChange();

        /// <summary>
        /// Fires only the token for the record's code; if no token was requested for that code,
        /// nothing happens.
        /// </summary>
        private void OnIdentityAdded(object sender, IdentityRecord e) => this.OnChange(e.GetCashRegisterCode());

        private void OnCertificateAdded(object sender, CertificateRecord e) => OnChange(e.GetCashRegisterCode());

        private void OnChange()
        {
            lock (this.orpChangeTokenMap)
            {
                // The copy lets entries be removed while looping. Tokens fire while the map lock
                // is held, so their callbacks run inside it.
                foreach (var change in this.orpChangeTokenMap.ToArray())
                {
                    this.orpChangeTokenMap.Remove(change.Key);
                    change.Value.OnChanged();
                }
            }
        }

        private void OnChange(ORPCode cashRegisterCode)
        {
            lock (this.orpChangeTokenMap)
            {
                if (this.orpChangeTokenMap.TryGetValue(cashRegisterCode, out RecordRepositorySubjectChangeToken changeToken))
                {
                    this.orpChangeTokenMap.Remove(cashRegisterCode);
                    changeToken.OnChanged();
                }
            }
        }

        /// <summary>
        /// Runs the wrapped delegate when disposed, at most once.
        /// </summary>
        private sealed class ActionDisposable : IDisposable
        {
            private readonly Action handler;
            private bool disposedValue;

            public ActionDisposable(Action handler)
            {
                this.handler = handler ?? throw new ArgumentNullException(nameof(handler));
            }

            private void InvokeHandler() => this.handler?.Invoke();

            private void Dispose(bool disposing)
            {
                // Repeated Dispose calls are no-ops, so an unregistration never runs twice.
                if (!this.disposedValue)
                {
                    if (disposing)
                    {
                        this.InvokeHandler();
                    }

                    this.disposedValue = true;
                }
            }

            void IDisposable.Dispose()
            {
                this.Dispose(disposing: true);
            }
        }

        /// <summary>
        /// Only detaches the event handlers; tokens still in the map are left unfired, and a second
        /// call does nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    this.recordRepository.CertificateInserted -= this.OnCertificateAdded;
                    this.recordRepository.IdentityInserted -= this.OnIdentityAdded;
                    this.recordRepository.Connection.StateChanged -= this.OnStorageConnectionStateChanged;
                }

                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
        }
    }
}
