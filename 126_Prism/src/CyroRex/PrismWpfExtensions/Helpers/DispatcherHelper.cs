/*
 * Runs actions on the WPF UI thread, either queued without waiting or blocking. Both paths go
 * through DefaultDispatcher; the blocking path waits on an event that the queued wrapper sets once
 * the action has finished.
 */
using System;
using System.Threading;
using CyroRex.Threading.Tasks.Helpers;

namespace CyroRex.PrismWpfExtensions.Helpers
{
    public static class DispatcherHelper
    {
        public static void BeginInvokeOnUI(Action action)
        {
            // The parameterless action is wrapped so it can use the generic path, which passes
            // null as its unused argument.
            BeginInvokeOnUI<object>(_ =>
            {
                action();
            }, null);
        }

        public static void BeginInvokeOnUI<T>(Action<T> action, T argument)
          where T : class
        {
            DefaultDispatcher.BeginInvoke(action, argument);
        }

        public static void InvokeOnUI(Action action)
        {
            if (TaskSchedulerHelper.IsRunningOnBackgroundThread())
            {
                var autoWaitEvent = new AutoResetEvent(false);
                BeginInvokeOnUI(evtWaitHandle =>
                {
                    try
                    {
                        action();
                    }
                    finally
                    {
                        evtWaitHandle.Set();
                    }
                }, autoWaitEvent);

                // The handle is signalled whether or not the action throws, so this wait returns.
                autoWaitEvent.WaitOne();
            }
            else
            {
                // In this branch the action runs inline, so its exceptions reach the caller
                // directly.
                action();
            }
        }
    }
}
