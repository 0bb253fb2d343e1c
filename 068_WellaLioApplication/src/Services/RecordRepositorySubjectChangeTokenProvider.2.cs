/*
 * Signals subject data changes through an IChangeToken that fires when the record repository
 * inserts a certificate or an identity, or when its connection changes state. The provider holds
 * one current token. Each such event swaps in a fresh token and fires the old one, which runs its
 * registered callbacks once and clears them. A token never resets, so consumers must call
 * GetChangeToken again after it fires to watch for the next change.
 */
#region Imports

using JetBrains.Annotations;
using Microsoft.Extensions.Primitives;
using WellaLio.Core.Data.Records;
using WellaLio.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

#endregion

namespace WellaLio.Application.Services
{
    internal sealed class RecordRepositorySubjectChangeTokenProvider
    {
        private RecordRepositorySubjectChangeToken changeToken;

        public RecordRepositorySubjectChangeTokenProvider(IRecordRepository recordRepository)
        {
            this.recordRepository = recordRepository ?? throw new ArgumentNullException(nameof(recordRepository));
            this.changeToken = new RecordRepositorySubjectChangeToken();
            // All three events lead to OnChange, so any one of them invalidates the current token.
            this.recordRepository.CertificateInserted += this.OnCertificateAdded;
            this.recordRepository.IdentityInserted += this.OnIdentityAdded;
            this.recordRepository.Connection.StateChanged += this.OnStorageConnectionStateChanged;
        }

        [NotNull]
        private readonly IRecordRepository recordRepository;

        /// <summary>
        /// Returns whichever token is current; a token obtained before a change stays changed and
        /// will not fire again.
        /// </summary>
        public IChangeToken GetChangeToken()
        {
            return this.changeToken;
        }

        #region Change listeners

        private void OnStorageConnectionStateChanged(object sender, ConnectionStateChange e)
        {
            this.OnChange();
        }

        private void OnIdentityAdded(object sender, IdentityRecord e)
        {
            this.OnChange();
        }

        private void OnCertificateAdded(object sender, CertificateRecord e)
        {
            this.OnChange();
        }

        #endregion Change listeners

        private void OnChange()
        {
            // Interlocked.Exchange installs the new token before the old one fires. Concurrent
            // events therefore each fire a different old token, and callbacks that ask for a token
            // while firing receive the fresh one.
            var oldToken = Interlocked.Exchange(ref changeToken, new RecordRepositorySubjectChangeToken());
            oldToken?.OnChanged();
        }

        #region RecordRepositorySubjectChangeToken

        private sealed class RecordRepositorySubjectChangeToken : IChangeToken
        {
            public RecordRepositorySubjectChangeToken()
            {
                this.registrations = new List<RegisterChangeCallbackItem>();
            }

            private readonly IList<RegisterChangeCallbackItem> registrations;

            private bool hasChanged;

            public bool HasChanged
            {
                get
                {
                    return this.hasChanged;
                }

                private set
                {
                    // The flag only moves from false to true: setting true again does nothing and
                    // setting false throws, so callbacks run at most once per token.
                    if (value != this.hasChanged)
                    {
                        this.hasChanged = value;

                        if (value)
                        {
                            this.InvokeAndClearChangeCallbacks();
                        }
                        else
                        {
                            throw new InvalidOperationException("Invalid value.");
                        }
                    }
                }
            }

            /// <summary>
            /// Returning true tells consumers such as MemoryCache that callbacks will be raised, so
            /// they need not poll HasChanged.
            /// </summary>
            public bool ActiveChangeCallbacks
            {
                get
                {
                    return true;
                }
            }

            public IDisposable RegisterChangeCallback(Action<object> callback, object state)
            {
                RegisterChangeCallbackItem callbackItem;
                lock (this.registrations)
                {
                    callbackItem = new RegisterChangeCallbackItem(callback, state);
                    this.registrations.Add(callbackItem);
                }

                // Disposing the returned registration removes this callback, so it is not run when
                // the token fires.
                return new RecordRepositorySubjectChangeTokenRegistration(() =>
                {
                    this.UnregisterChangeCallback(callbackItem);
                });
            }

            private void UnregisterChangeCallback(RegisterChangeCallbackItem item)
            {
                lock (this.registrations)
                {
                    this.registrations.Remove(item);
                }
            }

            public void OnChanged()
            {
                this.HasChanged = true;
            }

            private void InvokeAndClearChangeCallbacks()
            {
                lock (this.registrations)
                {
                    // Callbacks run over a snapshot while the lock is held, then the list is
                    // cleared, so each registered callback runs once.
                    var items = this.registrations.ToArray();

                    foreach (var item in items)
                    {
                        item.Callback(item.State);
                    }

                    this.registrations.Clear();
                }
            }

            private sealed class RegisterChangeCallbackItem
            {
                public RegisterChangeCallbackItem(Action<object> callback, object state)
                {
                    this.Callback = callback ?? throw new ArgumentNullException(nameof(callback));
                    this.State = state;
                }

                public Action<object> Callback { get; }

                public object State { get; }
            }

            private sealed class RecordRepositorySubjectChangeTokenRegistration : IDisposable
            {
                private bool disposedValue;

                public RecordRepositorySubjectChangeTokenRegistration(Action deregisterHandler)
                {
                    this.deregisterHandler = deregisterHandler ?? throw new ArgumentNullException(nameof(deregisterHandler));
                }

                private Action deregisterHandler;

                private void Deregister()
                {
                    var handler = this.deregisterHandler;
                    handler?.Invoke();
                }

                /// <summary>
                /// The disposedValue flag makes repeated Dispose calls do nothing, and the handler
                /// is dropped after use so the registration no longer references the token.
                /// </summary>
                private void Dispose(bool disposing)
                {
                    if (!this.disposedValue)
                    {
                        if (disposing)
                        {
                            this.Deregister();
                            this.deregisterHandler = null;
                        }

                        this.disposedValue = true;
                    }
                }

                /// <summary>
                /// Implemented explicitly, so Dispose is reachable only through the IDisposable
                /// returned by RegisterChangeCallback.
                /// </summary>
                void IDisposable.Dispose()
                {
                    this.Dispose(disposing: true);
                }
            }
        }

        #endregion RecordRepositorySubjectChangeToken
    }
}
