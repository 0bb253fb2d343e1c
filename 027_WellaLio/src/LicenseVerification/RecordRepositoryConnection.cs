/*
 * Tracks whether the record repository is connected and keeps the last error, reporting both
 * through events. StateChanged fires only when the state actually changes and carries the new and
 * previous values. Error fires whenever a non-null exception is stored. The two Mark methods are
 * the only writers, and each sets the state before the error.
 */
using System;
using System.IO;
using WellaLio;
using Utilities;
using WellaLio.Core.Data;

namespace LicenseVerification
{
    /// <inheritdoc cref="IConnectionMonitor"/>
    internal sealed class RecordRepositoryConnection : IConnectionMonitor
    {
        private RecordRepositoryConnectionState _state;

        private Exception? _lastError;

        public event EventHandler<ErrorEventArgs>? Error;

        public event EventHandler<RecordRepositoryConnectionStateChange>? StateChanged;

        public RecordRepositoryConnectionState State
        {
            get => _state;
            private set
            {
                if (_state != value)
                {
                    RecordRepositoryConnectionState previous = _state;
                    _state = value;
                    RecordRepositoryConnectionStateChange change = new RecordRepositoryConnectionStateChange(value, previous);
                    StateChanged?.Invoke(this, change);
                }
            }
        }

        public Exception? LastError
        {
            get => _lastError;
            private set
            {
                // Null is stored but raises no Error, so clearing an error is silent.
                _lastError = value;
                if (value != null)
                {
                    Error?.Invoke(this, new ErrorEventArgs(value));
                }
            }
        }

        public void MarkConnected()
        {
            // The state is set first, so StateChanged handlers still see the previous LastError
            // until it is cleared.
            State = RecordRepositoryConnectionState.Connected;
            LastError = null;
        }

        public void MarkDisconnected(Exception? exception = null)
        {
            // A repeated call while already disconnected raises no StateChanged, but each non-null
            // exception still raises Error.
            State = RecordRepositoryConnectionState.Disconnected;
            LastError = exception;
        }
    }
}
