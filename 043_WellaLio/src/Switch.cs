/*
 * Keeps an on/off state mirrored by two manual-reset events, one signaled for each state, so
 * threads can wait on a handle until the switch is on or off. Every state change, whether from
 * SwitchOn, SwitchOff or the public Toggle, goes through the private Toggle(bool), which sets one
 * event, resets the other and updates IsOn under one lock.
 */
using System;
using System.Threading;

namespace WellaLio
{
    internal sealed class Switch : IDisposable
    {
        private readonly ManualResetEvent onEvent;
        private readonly ManualResetEvent offEvent;
        private readonly object syncRoot;
        private bool disposed;

        public Switch(bool initialState)
        {
            bool signalOn = false;
            bool signalOff = false;

            if (initialState)
                signalOn = true;
            else
                signalOff = true;

            // Exactly one event starts signaled: true sets onEvent and leaves offEvent reset,
            // false does the reverse.
            onEvent = new ManualResetEvent(signalOn);
            offEvent = new ManualResetEvent(signalOff);

            OnWaitHandle = new ReadonlyWaitHandle(onEvent, false);
            OffWaitHandle = new ReadonlyWaitHandle(offEvent, false);

            syncRoot = new object();
            IsOn = initialState;
        }

        public WaitHandle OnWaitHandle { get; }
        public WaitHandle OffWaitHandle { get; }
        public bool IsOn { get; private set; }
        public bool IsOff => !IsOn;

        public void SwitchOn()
        {
            Toggle(true);
        }

        public void SwitchOff()
        {
            Toggle(false);
        }

        public bool Toggle()
        {
            // Reading and flipping IsOn inside one lock stops two concurrent toggles from
            // computing the same new state; the nested lock in Toggle(bool) re-enters on the same
            // thread.
            lock (syncRoot)
            {
                bool state = !IsOn;
                Toggle(state);
                return state;
            }
        }

        private void Toggle(bool state)
        {
            lock (syncRoot)
            {
                if (state)
                {
                    onEvent.Set();
                    offEvent.Reset();
                }
                else
                {
                    onEvent.Reset();
                    offEvent.Set();
                }

                IsOn = state;
            }
        }

        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // The events are disposed only on the explicit Dispose path, and the flag makes
                // repeated calls do nothing.
                if (disposing)
                {
                    onEvent.Dispose();
                    offEvent.Dispose();
                }

                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
