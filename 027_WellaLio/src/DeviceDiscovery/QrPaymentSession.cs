using System;
using System.Threading;
using System.Threading.Tasks;
using WellaLio;

namespace DeviceDiscovery {
    /// <summary>
    /// Tracks one QR payment and its status until the status becomes terminal or the session is
    /// disposed. Status can change on new entries or when the expiry timer fires.
    /// </summary>
    internal sealed class QrPaymentSession : IQrPaymentSession {
        #region private

        private readonly CancellationTokenSource? _cts;
        private readonly CancellationTokenRegistration? _cancellationRegistration;

        private volatile QrPayment _payment;
        private volatile QrPaymentStatus _paymentStatus;

        private bool _disposed;

        #endregion
        #region public

        /// <summary>
        /// Gets the latest payment state. Once the payment status is terminal,
        /// the payment state will never be updated.
        /// </summary>
        public QrPayment Payment {
            get {
                lock (this._lock) {
                    return this._payment;
                }
            }
        }

        /// <summary>
        /// Gets the current payment status. Once the payment status is terminal,
        /// the payment info will never be updated.
        /// </summary>
        public QrPaymentStatus PaymentStatus {
            get {
                lock (this._lock) {
                    return this._paymentStatus;
                }
            }
        }

        /// <summary>
        /// Event that is raised every time the payment is updated. 
        /// </summary>
        public event EventHandler? Updated;

        /// <summary>
        /// Guards _payment, _paymentStatus and _disposed so status checks and updates stay
        /// consistent across the timer callback and AddEntry.
        /// </summary>
        private readonly object _lock = new();

        /// <summary>
        /// Completion task that stores the last payment state.
        /// If the session is disposed before the payment reaches a terminal status, the completion will be cancelled.
        /// </summary>
        private readonly TaskCompletionSource<QrPayment> _completion = new(TaskCreationOptions.RunContinuationsAsynchronously);

        /// <summary>
        /// Continuations run asynchronously, so TrySetResult or TrySetCanceled never runs awaiting
        /// code inline while completing.
        /// </summary>
        public Task<QrPayment> Completion => this._completion.Task;

        public bool IsCompleted => this.Completion.IsCompleted;

        #endregion
        #region constructor

        public QrPaymentSession(QrPayment payment, DateTimeOffset timestamp) {
            this._payment = payment ?? throw new ArgumentNullException(nameof(payment));
            this._paymentStatus = payment.GetStatus(timestamp);

            // Evaluates the status at construction so a payment that is already past its expiry is
            // settled without waiting for a timer.
            var isChanged = this.UpdateExpirationStatus(null, timestamp, out var isTerminal);

            // The timer is skipped when the status is already terminal after this first check,
            // and the completion carries the payment as it stands.
            if (isTerminal) {
                this._completion.TrySetResult(this._payment);
                return;
            }

            var timeout = this._payment.ExpiresAt - timestamp;

            // CancelAfter rejects negative spans, so an expiry in the past is clamped to zero and
            // the callback fires at once. For example, an expiry 5 s ago gives -5 s, which becomes
            // 0.
            if (timeout <= TimeSpan.Zero)
                timeout = TimeSpan.Zero;

            var cts = this._cts = new CancellationTokenSource();
            cts.CancelAfter(timeout);

            // When the timer cancels the token, OnExpired re-evaluates the status.
            this._cancellationRegistration = cts.Token.Register(this.OnExpired);
        }

        #endregion
        #region internal

        internal void AddEntry(QrPaymentEntry update, DateTimeOffset timestamp) {
            this.UpdateExpirationStatus(p => p.AddPayment(update), timestamp, out _);
        }

        /// <summary>
        /// Recalculates expiration status based on the provided timestamp. Optionally updates the underlying QR payment.
        /// </summary>
        /// <param name="updateHandler">QrPayment update handler</param>
        /// <param name="timestamp">Current time</param>
        /// <param name="isTerminal">Whether the new payment status is terminal</param>
        /// <returns>Whether the underlying payment or its status was changed</returns>
        private bool UpdateExpirationStatus(Func<QrPayment, QrPayment>? updateHandler, DateTimeOffset timestamp, out bool isTerminal) {
            QrPayment oldPayment;
            var isUpdated = false;
            var isStateChanged = false;

            EventHandler? handler;

            lock (this._lock) {
                var oldStatus = this._paymentStatus;
                oldPayment = this._payment;

                isTerminal = oldStatus.IsTerminal();

                // Once terminal or disposed, later entries and timer callbacks are ignored and
                // raise no event.
                if (isTerminal || this._disposed)
                    return false;

                if (updateHandler != null) {
                    oldPayment = updateHandler(this._payment);
                    // An update handler that returns an equal payment counts as no change, so no
                    // event is raised.
                    isUpdated = !Equals(this._payment, oldPayment);

                    if (isUpdated)
                        this._payment = oldPayment;
                }

                var newStatus = this._payment.GetStatus(timestamp);

                isStateChanged = oldStatus != newStatus;

                if (isStateChanged)
                    this._paymentStatus = newStatus;

                isTerminal = newStatus.IsTerminal();
            }

            var isChanged = isUpdated || isStateChanged;

            // The listeners are captured here, before ClearHandlers, so the update that reaches a
            // terminal state is still delivered.
            handler = isUpdated || isStateChanged ? this.Updated : null;

            // Completion and listener calls happen outside the lock so listener code never runs
            // while the lock is held.
            if (isTerminal) {
                this._completion.TrySetResult(oldPayment);
                this.ClearHandlers();
            }

            if (handler != null)
                this.InvokeUpdatedHandler(handler);

            return isChanged;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Minor Code Smell", "S2437:Exceptions should not be swallowed", Justification = "If an exception is thrown, there's nothing we can do.")]
        private void InvokeUpdatedHandler(EventHandler? handler) {
            if (handler != null) {
                // Each listener is called on its own, so one that throws does not stop the rest.
                foreach (EventHandler d in handler.GetInvocationList()) {
                    try {
                        d(this, EventArgs.Empty);
                    }
                    catch { }
                }
            }
        }

        private void OnExpired() {
            // Uses ExpiresAt rather than the clock, so the status is computed at the exact expiry
            // instant regardless of when the timer fires.
            this.UpdateExpirationStatus(null, this._payment.ExpiresAt, out _);
        }

        #endregion
        #region IDispose

        public void Dispose() {
            lock (this._lock) {
                if (this._disposed)
                    return;

                this._disposed = true;

                // A payment that is not yet terminal completes as cancelled, so awaiters of
                // Completion are released.
                if (!this._paymentStatus.IsTerminal())
                    this._completion.TrySetCanceled();

                this.ClearHandlers();
            }

            try {
                this._cancellationRegistration?.Dispose();
                this._cts?.Dispose();
            }
            catch (ObjectDisposedException) {
            }
        }

        private void ClearHandlers() {
            this.Updated = null;
        }
        #endregion
    }
}
