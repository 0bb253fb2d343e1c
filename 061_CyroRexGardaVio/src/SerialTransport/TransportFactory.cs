using System;
using Microsoft.Extensions.Logging;

namespace CyroRex.SerialTransport {

    public static class TransportFactory {

        /// <summary>
        /// Creates a transport over the named serial port. The port is opened on the first
        /// exchange, so creating the transport does not touch the device.
        /// </summary>
        public static ITransport CreateSerialTransport(string portName, SerialPortOptions options, ILoggerFactory loggerFactory) {
            if(string.IsNullOrEmpty(portName))
                throw new ArgumentNullException(nameof (portName));
            if(options == null)
                throw new ArgumentNullException(nameof (options));
            if(loggerFactory == null)
                throw new ArgumentNullException(nameof (loggerFactory));

            return new SerialPortTransport(portName, options, loggerFactory.CreateLogger<SerialPortTransport>());
        }

    }

}
