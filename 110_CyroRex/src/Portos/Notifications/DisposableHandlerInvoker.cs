/*
 * Runs a given action when disposed, so a callback can be tied to a using block. The action runs
 * on the first Dispose call only, and later calls do nothing.
 */
using System;

namespace CyroRex.Portos.Notifications
{
    public class DisposableHandlerInvoker : IDisposable
    {
        public DisposableHandlerInvoker(Action handler)
        {
            this.handler = handler ?? throw new ArgumentNullException(nameof(handler));
        }
        
        /// <summary>
        /// Shared instance whose action does nothing, so disposing it has no visible effect.
        /// </summary>
        public static DisposableHandlerInvoker Void { get; } = new DisposableHandlerInvoker(delegate { });

        private readonly Action handler;
        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    this.handler();
                }

                // Set even when disposing is false, so the handler can no longer run after such a
                // call.
                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(disposing: true);
        }
    }
}
