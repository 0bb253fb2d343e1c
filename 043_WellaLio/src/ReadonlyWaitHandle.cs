using System;
using System.Threading;

namespace WellaLio
{
    /// <summary>
    /// Encapsulates operating system resources that are used to signal or share signaling between threads.
    /// </summary>
    class ReadonlyWaitHandle : WaitHandle
    {
        /// <summary>
        /// The wrapped handle is never set or reset through this type. Only waits are exposed.
        /// </summary>
        private readonly EventWaitHandle _handle;
        /// <summary>
        /// Decides whether Close and disposal release the wrapped handle.
        /// </summary>
        private readonly Boolean _ownsHandle;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadonlyWaitHandle"/> class with specified <see cref="EventWaitHandle"/>
        /// to use as a base for operations with the <see cref="Signal"/>.
        /// </summary>
        /// <param name="handle">
        /// The underlying <see cref="EventWaitHandle"/> instance.
        /// </param>
        /// <param name="ownsHandle">
        /// A value indicating whether to dispose the underlyiing <see cref="EventWaitHandle"/> instance when<br></br>
        /// <see cref="ReadonlyWaitHandle"/> is disposing..
        /// </param>
        public ReadonlyWaitHandle(EventWaitHandle handle, Boolean ownsHandle = false)
        {
            _handle = handle;
            _ownsHandle = ownsHandle;
            // The OS handle is shared, so a WaitHandle.WaitAny/WaitAll that includes this instance
            // waits on the wrapped event.
            SafeWaitHandle = handle.SafeWaitHandle;
        }

        /// <summary>
        /// Blocks the current thread until the current <see cref="EventWaitHandle"/> receives a signal.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the current instance receives a signal. If the current instance is never signaled, <see cref="WaitOne()"/> 
        /// never returns.
        /// </returns>
        public override Boolean WaitOne()
        {
            return _handle.WaitOne();
        }

        /// <summary>
        /// Blocks the current thread until the current<see cref="EventWaitHandle"/> receives a signal, using a 32-bit signed integer to specify the time interval in milliseconds.
        /// </summary>
        /// <param name="millisecondsTimeout">
        /// The number of milliseconds to wait, or <see cref="System.Threading.Timeout.Infinite"/> (-1) to wait indefinitely.
        /// </param>
        /// <returns>
        /// <c>true</c> if the current instance receives a signal; otherwise, <c>false</c>.
        /// </returns>
        public override Boolean WaitOne(Int32 millisecondsTimeout)
        {
            return _handle.WaitOne(millisecondsTimeout);
        }

        /// <summary>
        /// Blocks the current thread until the current<see cref="EventWaitHandle"/> receives a signal, using a 32-bit signed integer to specify the time interval in milliseconds and a value
        /// indicating whether to exit the synchronization domain for the context before the wait.
        /// </summary>
        /// <param name="millisecondsTimeout">
        /// The number of milliseconds to wait, or <see cref="System.Threading.Timeout.Infinite"/> (-1) to wait indefinitely.
        /// </param>
        /// <param name="exitContext">
        /// <c>true</c> to exit the synchronization domain for the context before the wait (if in a synchronized context), and reacquire it; otherwise, <c>false</c>.
        /// </param>
        /// <returns>
        /// <c>true</c> if the current instance receives a signal; otherwise, <c>false</c>.
        /// </returns>
        public override Boolean WaitOne(Int32 millisecondsTimeout, Boolean exitContext)
        {
            return _handle.WaitOne(millisecondsTimeout, exitContext);
        }

        /// <summary>
        /// When overridden in a derived class, blocks the current thread until the current <see cref="WaitHandle"/> receives a signal, using a <see cref="System.TimeSpan"/> to 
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
            return _handle.WaitOne(timeout);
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
            return _handle.WaitOne(timeout, exitContext);
        }

        /// <summary>
        /// Obtains a lifetime service object to control the lifetime policy for this instance.
        /// </summary>
        /// <returns>
        /// Obtains a lifetime service object to control the lifetime policy for this instance.
        /// </returns>
        public override object? InitializeLifetimeService()
        {
            // Lifetime is delegated to the wrapped handle. On runtimes without remoting this call
            // throws.
            return _handle.InitializeLifetimeService();
        }

        /// <summary>
        /// Closes the current <see cref="ReadonlyWaitHandle"/> and releases any resources held by the underlying <see cref="EventWaitHandle"/>.
        /// </summary>
        public override void Close()
        {
            // Closes the wrapped handle only when this instance owns it.
            if (_ownsHandle)
            {
                _handle.Close();
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="WaitHandle"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="explicitDisposing">
        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool explicitDisposing)
        {
            // base.Dispose is not called, so the shared SafeWaitHandle is released only through
            // the wrapped handle.
            if (_ownsHandle)
            {
                _handle.Dispose();
            }
        }
    }
}
