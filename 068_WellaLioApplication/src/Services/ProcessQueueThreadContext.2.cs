/*
 * Pairs a queue with an abort signal for a worker thread. Abort cancels the owned token source.
 * The token, the wait handle and the IsAbortRequested flag are three views of that one signal, so
 * a loop can poll it, pass it on or block on it.
 */
using WellaLio.Application.Domain;
using System;
using System.Threading;

namespace WellaLio.Application.Services
{
    internal sealed class ProcessQueueThreadContext : IDisposable
    {
        private readonly CancellationTokenSource abortCancellationTokenSource;
        private bool disposedValue;

        public ProcessQueueThreadContext(RegisterTokenQueue queue)
        {
            this.abortCancellationTokenSource = new CancellationTokenSource();
            this.Queue = queue ?? throw new ArgumentNullException(nameof(queue));
        }

        public void Abort()
        {
            // Must be called before Dispose; cancelling a disposed CancellationTokenSource throws
            // ObjectDisposedException.
            this.abortCancellationTokenSource.Cancel();
        }

        public CancellationToken AbortCancellationToken
        {
            get
            {
                return this.abortCancellationTokenSource.Token;
            }
        }

        /// <summary>
        /// Lets a thread wait for the abort alongside other handles, for example with
        /// WaitHandle.WaitAny.
        /// </summary>
        public WaitHandle AbortWaitHandle
        {
            get
            {
                return this.abortCancellationTokenSource.Token.WaitHandle;
            }
        }

        public bool IsAbortRequested
        {
            get
            {
                return this.abortCancellationTokenSource.IsCancellationRequested;
            }
        }

        public RegisterTokenQueue Queue { get; }

        /// <summary>
        /// Only the token source is released; the queue is left to its owner, and repeated calls do
        /// nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    this.abortCancellationTokenSource.Dispose();
                }

                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(disposing: true);
        }
    }
}
