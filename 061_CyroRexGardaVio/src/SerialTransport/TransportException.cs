using System;

namespace CyroRex.SerialTransport {

    /// <summary>
    /// Base of the transport errors; PortName names the port the error happened on.
    /// </summary>
    public class TransportException : Exception {

        /// <summary>
        /// PortName is stored as given, null included; the message text is separate and does not
        /// have to name the port.
        /// </summary>
        public TransportException(string portName, string message, Exception innerException = null)
            : base(message, innerException) {
            this.PortName = portName;
        }

        public string PortName { get; }

    }

    /// <summary>
    /// The port is held by another application.
    /// </summary>
    public class BusyPortException : TransportException {

        public BusyPortException(string portName, Exception innerException = null)
            : base(portName, $"Port {portName} is used by another application.", innerException) { }

    }

    /// <summary>
    /// Never takes an inner exception; the one-argument constructor builds a default message naming
    /// the port.
    /// </summary>
    public class DeviceNotFoundException : TransportException {

        public DeviceNotFoundException(string portName)
            : this(portName, $"No device found on port {portName}.") { }

        public DeviceNotFoundException(string portName, string message)
            : base(portName, message) { }

    }

    /// <summary>
    /// Base of write errors; catching it also catches WriteTimeoutException.
    /// </summary>
    public class WriteTransportException : TransportException {

        public WriteTransportException(string portName, string message, Exception innerException = null)
            : base(portName, message, innerException) { }

    }

    /// <summary>
    /// Base of read errors; catching it also catches ReadTimeoutException.
    /// </summary>
    public class ReadTransportException : TransportException {

        public ReadTransportException(string portName, string message, Exception innerException = null)
            : base(portName, message, innerException) { }

    }

    /// <summary>
    /// Timeout is in milliseconds, null when unknown.
    /// </summary>
    public class WriteTimeoutException : WriteTransportException {

        /// <summary>
        /// The timeout is interpolated as is: 500 gives "(500 ms)", while null leaves "( ms)" in
        /// the message.
        /// </summary>
        public WriteTimeoutException(int? timeout, string portName, Exception innerException = null)
            : this(timeout, portName, $"Write to port {portName} timed out ({timeout} ms).", innerException) { }

        public WriteTimeoutException(int? timeout, string portName, string message, Exception innerException = null)
            : base(portName, message, innerException) {
            this.Timeout = timeout;
        }

        public int? Timeout { get; }

    }

    /// <summary>
    /// Timeout is in milliseconds, null when unknown.
    /// </summary>
    public class ReadTimeoutException : ReadTransportException {

        /// <summary>
        /// Same message rule as WriteTimeoutException: null leaves the parentheses holding only "
        /// ms".
        /// </summary>
        public ReadTimeoutException(int? timeout, string portName, Exception innerException = null)
            : this(timeout, portName, $"Read from port {portName} timed out ({timeout} ms).", innerException) { }

        public ReadTimeoutException(int? timeout, string portName, string message, Exception innerException = null)
            : base(portName, message, innerException) {
            this.Timeout = timeout;
        }

        public int? Timeout { get; }

    }

}
