namespace VatRates
{
    using System;
    using System.Threading;

    /// <summary>
    /// <para lang="cs">
    /// Synchronizační objekt s ručním resetem, který oznamuje své uvolnění
    /// </para>
    /// <para lang="en">
    /// Manual-reset synchronization object which reports its disposal
    /// </para>
    /// </summary>
    internal sealed class DisposableWaitHandle
        : EventWaitHandle
    {
        /// <summary>
        /// <para lang="cs">
        /// Událost vyvolaná při explicitním <see cref="Dispose(bool)"/>
        /// </para>
        /// <para lang="en">
        /// Event raised on explicit <see cref="Dispose(bool)"/>
        /// </para>
        /// </summary>
        private event EventHandler? Disposed;

        /// <summary>
        /// <para lang="cs">Logická proměnná indikující zda již nebyl uvolněn aktivní zámek</para>
        /// <para lang="en">Logical variable indicating that the active lock has not been released</para>
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// <para lang="cs">
        /// Inicializace nové instance třídy <see cref="DisposableWaitHandle"/>
        /// </para>
        /// <para lang="en">
        /// Initializing a new instance of a <see cref="DisposableWaitHandle"/> class
        /// </para>
        /// </summary>
        /// <param name="initialState">
        /// <para lang="cs">Počáteční stav zámku</para>
        /// <para lang="en">Initial lock state</para>
        /// </param>
        public DisposableWaitHandle(bool initialState)
            : base(
                  initialState: initialState,
                  mode: EventResetMode.ManualReset)
        {
        }

        /// <summary>
        /// <para lang="cs">Přidá obsluhu události uvolnění</para>
        /// <para lang="en">Adds a disposal event handler</para>
        /// </summary>
        /// <param name="handler">
        /// <para lang="cs">Obsluha události</para>
        /// <para lang="en">Event handler</para>
        /// </param>
        public void AddDisposedHandler(EventHandler handler)
        {
            // The event is raised at most once, so a handler added after disposal never runs.
            Disposed += handler;
        }

        /// <summary>
        /// <para lang="cs">Odebere obsluhu události uvolnění</para>
        /// <para lang="en">Removes a disposal event handler</para>
        /// </summary>
        /// <param name="handler">
        /// <para lang="cs">Obsluha události</para>
        /// <para lang="en">Event handler</para>
        /// </param>
        public void RemoveDisposedHandler(EventHandler handler)
        {
            Disposed -= handler;
        }

        /// <summary>
        /// <para lang="cs">Uvolnění použitých prostředků</para>
        /// <para lang="en">Freeing up resources</para>
        /// </summary>
        /// <param name="explicitDisposing">
        /// <para lang="cs">
        /// <c>true</c> pro explicitní volání <see cref="WaitHandle.Dispose()"/>, jinak <c>false</c>
        /// </para>
        /// <para lang="en">
        /// <c>true</c> for explicit call of <see cref="WaitHandle.Dispose()"/>, otherwise <c>false</c>
        /// </para>
        /// </param>
        protected override void Dispose(bool explicitDisposing)
        {
            // Repeated Dispose calls return here, so handlers run once and the base handle is
            // closed once.
            if (_disposed)
            {
                return;
            }

            if (explicitDisposing)
            {
                // Handlers run before the base handle is closed, so they can still set or query
                // it. On the finalizer path (false) no handlers are raised.
                Disposed?.Invoke(sender: this, e: EventArgs.Empty);
            }

            // If a handler throws, this line is not reached. The handle then stays open and not
            // marked disposed, and a later Dispose raises the event again.
            _disposed = true;

            base.Dispose(explicitDisposing: explicitDisposing);
        }
    }
}
