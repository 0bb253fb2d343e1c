namespace CollectionExtensions
{
    using Commands;
    using Messages;
    using System;
    using System.Threading;
    using VatRates;

    /// <summary>
    /// Vytváří instance <see cref="WaitHandle"/>.
    /// </summary>
    internal static class WaitHandleFactory
    {
        /// <summary>
        /// Vytvoří handle, který je signalizován, jakmile je ohlášena změna splňující zadanou podmínku.
        /// </summary>
        /// <param name="predicate">Podmínka, kterou musí ohlášená změna splnit.</param>
        /// <returns>Handle signalizující splnění podmínky.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="predicate"/> je <see langword="null" />.</exception>
        public static WaitHandle CreateWaitHandle(Func<AvailabilityChangedArgs, bool> predicate)
        {
            CommunityToolkit.Diagnostics.Guard.IsNotNull(predicate, Strings.GetPredicateNameString());

            // Starts unsignalled and is set only once a reported change satisfies the predicate.
            ManualSignal signal = new ManualSignal(false);

            EventDispatcher.Subscribe(new EntryChangedHandler(OnItemReceived));

            signal.AddCompletedHandler(new EventHandler(OnCompleted));

            return signal;

            void OnItemReceived(object sender, AvailabilityChangedArgs args)
            {
                if (predicate(args))
                {
                    // Unsubscribes on the first match so later changes neither set the handle
                    // again nor keep it alive.
                    EventDispatcher.Unsubscribe(new EntryChangedHandler(OnItemReceived));

                    // The handle may already have been disposed by OnCompleted, so Set is skipped
                    // once its native handle is closed.
                    if (!signal.SafeWaitHandle.IsClosed)
                    {
                        signal.Set();
                    }
                }
            }

            void OnCompleted(object? sender, EventArgs args)
            {
                // Detaches both handlers before disposing so no further change reaches a disposed
                // signal.
                EventDispatcher.Unsubscribe(new EntryChangedHandler(OnItemReceived));
                signal.RemoveCompletedHandler(new EventHandler(OnCompleted));
                signal.Dispose();
            }
        }
    }
}
