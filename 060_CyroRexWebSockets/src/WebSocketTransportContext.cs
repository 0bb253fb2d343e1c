/*
 * Bundles one connection's socket, receiving thread and abort token, and disposes the socket when
 * disposed. The abort source is linked to the termination token, so terminating also aborts, while
 * TryAbort aborts only this connection; Receiving relays a flag from RaiseReceiving to
 * subscribers.
 */
using System;
using System.Threading;

namespace CyroRex.WebSockets
{
    internal sealed class WebSocketTransportContext : IDisposable
    {
        private readonly CancellationTokenSource _abortTokenSource;

        /// <summary>
        /// Indicates if receiving thread is completed execution.
        /// </summary>
        internal event Action<bool>? Receiving;

        internal WebSocketTransportContext(Thread receivingThread, IClientWebSocket socket, CancellationToken terminationToken)
        {
            ReceivingThread = receivingThread;
            Socket = socket;
            _abortTokenSource = CancellationTokenSource.CreateLinkedTokenSource(terminationToken);
            AbortToken = _abortTokenSource.Token;
        }

        public bool Disposed { get; private set; }

        public Thread ReceivingThread { get; }

        public IClientWebSocket Socket { get; }

        public CancellationToken AbortToken { get; }

        internal void RaiseReceiving(bool receiving) => Receiving?.Invoke(receiving);

        public bool TryAbort()
        {
            if (Disposed) return false;

            try
            {
                _abortTokenSource.Cancel();
                return true;
            }
            catch (ObjectDisposedException)
            {
                // If the source was disposed in the meantime, report success only when the abort
                // had already been requested.
                return AbortToken.IsCancellationRequested;
            }
        }

        public void Dispose()
        {
            if (Disposed) return;

            try
            {
                // The socket is disposed before the abort source; after Dispose, TryAbort returns
                // false without touching the source.
                Socket.Dispose();
                _abortTokenSource.Dispose();
            }
            catch (ObjectDisposedException)
            {
            }

            Disposed = true;
        }

        public override string ToString()
        {
            return $"[{nameof(WebSocketTransportContext)}]: {nameof(ReceivingThread)} = {ReceivingThread.ManagedThreadId}, {nameof(Socket)} = {Socket.State}, {nameof(AbortToken)} = {AbortToken.IsCancellationRequested}";
        }
    }
}
