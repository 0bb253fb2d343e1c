using System;

namespace CyroRex.SerialTransport {

    public sealed class SerialPortOptions {

        /// <summary>
        /// Defaults are 9600 baud and one-second timeouts.
        /// </summary>
        public int BaudRate { get; set; } = 9600;

        /// <summary>
        /// Timeouts are passed to the port in whole milliseconds.
        /// </summary>
        public TimeSpan WriteTimeout { get; set; } = TimeSpan.FromSeconds(1);

        public TimeSpan ReadTimeout { get; set; } = TimeSpan.FromSeconds(1);

    }

}
