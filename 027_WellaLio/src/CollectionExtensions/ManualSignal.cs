using System;
using System.Threading;

namespace CollectionExtensions
{
    /// <summary>
    /// A manual-reset wait handle that tells its subscribers when its owner disposes it, so they
    /// can let go of it.
    /// </summary>
    internal sealed class ManualSignal : EventWaitHandle
    {
        private EventHandler? completed;

        public ManualSignal(bool initialState)
            : base(initialState, EventResetMode.ManualReset)
        {
        }

        public void AddCompletedHandler(EventHandler handler) => completed += handler;

        public void RemoveCompletedHandler(EventHandler handler) => completed -= handler;

        protected override void Dispose(bool explicitDisposing)
        {
            completed?.Invoke(this, EventArgs.Empty);
            base.Dispose(explicitDisposing);
        }
    }
}
