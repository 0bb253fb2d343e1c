/*
 * Pairs a RegisterTokenQueue with a cancellation source that tells the code using this context to
 * stop. Abort cancels the source, and the token, its wait handle and IsAbortRequested all expose
 * that same signal, so it can be used in cancellable calls, in WaitHandle waits or by polling.
 * Dispose also cancels before it releases the source, so anything waiting is let go. The queue is
 * only held here and is never disposed by this class.
 */
using System;
using System.Threading;
using Cryptography.Mac.Operations;

namespace WellaLio.Application.Services
{
    internal sealed class ProcessQueueThreadContext : IDisposable
    {
        private readonly CancellationTokenSource abortCancellationTokenSource;

        #region Constructors

        public ProcessQueueThreadContext(RegisterTokenQueue queue)
        {
            abortCancellationTokenSource = new CancellationTokenSource();
            Queue = queue ?? throw new ArgumentNullException(nameof(queue));
        }

        #endregion

        #region Methods

        public void Abort()
        {
            // After Dispose, this throws ObjectDisposedException because the source has been
            // disposed.
            abortCancellationTokenSource.Cancel();
        }

        #endregion

        #region Properties

        public CancellationToken AbortCancellationToken => abortCancellationTokenSource.Token;

        /// <summary>
        /// The handle is signalled on cancellation, so it can be combined with other handles in
        /// WaitHandle.WaitAny.
        /// </summary>
        public WaitHandle AbortWaitHandle => abortCancellationTokenSource.Token.WaitHandle;

        public bool IsAbortRequested => abortCancellationTokenSource.IsCancellationRequested;

        public RegisterTokenQueue Queue { get; }

        #endregion

        #region IDisposable Members

        private bool disposed;

        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Cancelling first releases anything waiting on the token or the handle before
                    // the source is disposed.
                    abortCancellationTokenSource.Cancel();
                    abortCancellationTokenSource.Dispose();
                }

                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
