using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace WellaLio
{
    /// <summary>
    /// Encapsulates operating system resources that are used to signal between the instance and one-time <see cref="AutoResetEvent"/> instances created
    /// by the <see cref="GetOneTimeWaitHandle"/> method.
    /// </summary>
    sealed class Signal : WaitHandle
    {
        /// <summary>
        /// One subscriber handle. Owned handles are removed by the Signal once fired, and disposed
        /// when the Signal is disposed.
        /// </summary>
        private class SubSignalRegistration
        {
            public SubSignalRegistration(AutoResetEvent handle, Boolean owned)
            {
                Handle = handle;
                Owned = owned;
            }

            public AutoResetEvent Handle { get; }

            public Boolean Owned { get; }
        }

        private readonly object _syncRoot;
        private readonly ManualResetEvent _signal;
        /// <summary>
        /// Guarded by _syncRoot. Set and Dispose iterate over a copy because they remove items
        /// while looping.
        /// </summary>
        private readonly List<SubSignalRegistration> _registrations;

        /// <summary>
        /// Initializes a new instance of the <see cref="Signal"/> class.
        /// </summary>
        public Signal()
        {
            _syncRoot = new Object();
            _signal = new ManualResetEvent(false);
            _registrations = new List<SubSignalRegistration>();
            // Exposing the manual event's handle lets static WaitHandle.WaitAny/WaitAll see the
            // Signal's state directly.
            SafeWaitHandle = _signal.SafeWaitHandle;
        }

        /// <summary>
        /// Sets the state of the event to signaled, allowing one or more waiting threads to proceed.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the operation succeeds; otherwise <c>false</c>.
        /// </returns>
        public Boolean Set()
        {
            // Holding the lock means no new one-time handle can register between setting the event
            // and firing the subscribers, so none misses this signal.
            lock (_syncRoot)
            {
                if (_signal.Set())
                {
                    foreach (var registration in _registrations.ToList()) // copy list
                    {
                        // Each AutoResetEvent releases one waiter, and a one-time handle has only
                        // the one waiter that requested it.
                        registration.Handle.Set();

                        if (registration.Owned)
                        {
                            // Owned handles are single-use: after firing they are forgotten and
                            // stay usable, so a later wait still observes the signal. Non-owned
                            // ones stay registered.
                            _registrations.Remove(registration);
                        }
                    }

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Sets the state of the event to nonsignaled, causing threads to block.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the operation succeeds; otherwise <c>false</c>.
        /// </returns>
        public Boolean Reset()
        {
            // Not locked. It clears only the manual event; one-time handles already fired remain
            // set.
            return _signal.Reset();
        }

        /// <summary>
        /// Blocks the current thread until the current <see cref="Signal"/> receives a signal.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the current instance receives a signal; otherwise <c>false</c>.
        /// </returns>
        public override Boolean WaitOne()
        {
            return WaitOne(Timeout.Infinite);
        }

        /// <summary>
        /// Blocks the current thread until the current<see cref="Signal"/> receives a signal, using a 32-bit signed integer to specify the time interval in milliseconds.
        /// </summary>
        /// <param name="millisecondsTimeout">
        /// The number of milliseconds to wait, or <see cref="Timeout.Infinite"/> (-1) to wait indefinitely.
        /// </param>
        /// <returns>
        /// <c>true</c> if the current instance receives a signal; otherwise <c>false</c>.
        /// </returns>
        public override Boolean WaitOne(Int32 millisecondsTimeout)
        {
            // -1 becomes TimeSpan -1 ms, which WaitOne treats as infinite. Unlike the other
            // overloads this waits on the manual event directly, without the lock.
            return _signal.WaitOne(TimeSpan.FromMilliseconds(millisecondsTimeout));
        }

        /// <summary>
        /// Blocks the current thread until the current <see cref="Signal"/> receives a signal, using a 32-bit signed integer to specify the time interval in milliseconds and a value
        /// indicating whether to exit the synchronization domain for the context before the wait.
        /// </summary>
        /// <param name="millisecondsTimeout">
        /// The number of milliseconds to wait, or <see cref="Timeout.Infinite"/> (-1) to wait indefinitely.
        /// </param>
        /// <param name="exitContext">
        /// <c>true</c> to exit the synchronization domain for the context before the wait (if in a synchronized context), and reacquire it; otherwise, <c>false</c>.
        /// </param>
        /// <returns>
        /// <c>true</c> if the current instance receives a signal; otherwise, <c>false</c>.
        /// </returns>
        public override Boolean WaitOne(Int32 millisecondsTimeout, Boolean exitContext)
        {
            return WaitOne(TimeSpan.FromMilliseconds(millisecondsTimeout), exitContext);
        }

        /// <summary>
        /// When overridden in a derived class, blocks the current thread until the current <see cref="Signal"/> receives a signal, using a <see cref="System.TimeSpan"/> to 
        /// specify the time interval.
        /// </summary>
        /// <param name="timeout">
        /// A <see cref="System.TimeSpan"/> that represents the number of milliseconds to wait, or a <see cref="System.TimeSpan"/> that represents -1 milliseconds to wait indefinitely.
        /// </param>
        /// <returns>
        /// <c>true</c> if the current instance receives a signal; otherwise, <c>false</c>.
        /// </returns>
        public override Boolean WaitOne(TimeSpan timeout)
        {
            return WaitOne(timeout, false);
        }

        /// <summary>
        /// When overridden in a derived class, blocks the current thread until the current instance receives a signal, using a <see cref="System.TimeSpan"/> 
        /// to specify the time interval and specifying whether to exit the synchronization domain before the wait.
        /// </summary>
        /// <param name="timeout">
        /// A <see cref="System.TimeSpan"/> that represents the number of milliseconds to wait, or a <see cref="TimeSpan"/> that represents -1 milliseconds to wait indefinitely.
        /// </param>
        /// <param name="exitContext">
        /// <c>true</c> to exit the synchronization domain for the context before the wait (if in a synchronized context), and reacquire it; otherwise, <c>false</c>.
        /// </param>
        /// <returns>
        /// <c>true</c> if the current instance receives a signal; otherwise, <c>false</c>.
        /// </returns>
        public override Boolean WaitOne(TimeSpan timeout, Boolean exitContext)
        {
            // The lock is held only while polling and registering, so Set cannot slip in between
            // them; the wait itself runs outside the lock so Set is never blocked by it.
            WaitHandle handle;
            lock (_syncRoot)
            {
                // A zero timeout only polls. When the event is already set this returns at once
                // with no registration.
                if (_signal.WaitOne(0))
                {
                    return true;
                }

                // The one-time handle is added to the list and removed only by Set or Dispose.
                // After a timeout it stays registered until then.
                handle = GetOneTimeWaitHandle();
            }

            return handle.WaitOne(timeout, exitContext);
        }

        /// <summary>
        /// Creates an one-time <see cref="WaitHandle"/> that can be used to signal with the current instance.
        /// </summary>
        /// <returns>
        /// A <see cref="WaitHandle"/>.
        /// </returns>
        public WaitHandle GetOneTimeWaitHandle()
        {
            // The caller must not dispose the returned handle. The Signal stops tracking it once it
            // is set; it stays usable so the signal can still be observed.
            lock (_syncRoot)
            {
                var handle = new AutoResetEvent(false);
                var registration = new SubSignalRegistration(handle, true);

                _registrations.Add(registration);
                return handle;
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the instance and optionally releases the managed resources.
        /// </summary>
        /// <param name="explicitDisposing">
        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool explicitDisposing)
        {
            // Only owned one-time handles are disposed. The manual event's OS handle is released
            // through the shared SafeWaitHandle by base.Dispose.
            if (explicitDisposing)
            {
                lock (_syncRoot)
                {
                    foreach (var registration in _registrations.ToList()) // copy list
                    {
                        if (registration.Owned)
                        {
                            registration.Handle.Dispose();
                            _registrations.Remove(registration);
                        }
                    }
                }
            }

            base.Dispose(explicitDisposing);
        }

        /// <summary>
        /// Obtains a lifetime service object to control the lifetime policy for this instance.
        /// </summary>
        /// <returns>
        /// Obtains a lifetime service object to control the lifetime policy for this instance.
        /// </returns>
        public override object? InitializeLifetimeService()
        {
            // Lifetime is delegated to the inner event. On runtimes without remoting this call
            // throws.
            return _signal.InitializeLifetimeService();
        }
    }
}
