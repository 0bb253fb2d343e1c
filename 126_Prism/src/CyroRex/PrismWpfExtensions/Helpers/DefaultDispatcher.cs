/*
 * Queues a one-argument delegate on the current WPF application's dispatcher at Normal priority
 * and returns without waiting for it to run.
 */
using System;
using System.Windows.Threading;

namespace CyroRex.PrismWpfExtensions.Helpers
{
    internal static class DefaultDispatcher
    {
        public static void BeginInvoke(Delegate method, object arg)
        {
            if (method == null)
            {
                throw new ArgumentNullException(nameof(method));
            }

            // Without a running Application there is no dispatcher to queue on, so this fails at
            // the call.
            if (System.Windows.Application.Current == null)
            {
                throw new InvalidOperationException($"{nameof(System.Windows.Application)}.{nameof(System.Windows.Application.Current)} is null.");
            }

            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, method, arg);
        }
    }
}
