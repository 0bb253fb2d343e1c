/*
 * Holds the line parameters and timeouts used to build a serial port. A fresh instance starts from
 * the static defaults: 115200 baud, 8 data bits, no parity, one stop bit, and 2000 ms read and
 * write timeouts. Callers change single values through the properties before CreateSerialPort
 * reads them.
 */
using System;
using System.IO.Ports;

namespace App.Transport
{
    internal sealed class SerialPortSettings
    {
        /// <summary>
        /// The defaults are static readonly fields rather than constants, and each instance field
        /// below takes its starting value from them.
        /// </summary>
        public static readonly int        DefaultBaudRate      = 115200;
        public static readonly int        DefaultDataBits      = 8;
        public static readonly Parity     DefaultParity        = Parity.None;
        public static readonly StopBits   DefaultStopBits      = StopBits.One;
        public static readonly TimeSpan   DefaultReadTimeout   = TimeSpan.FromMilliseconds(2000);
        public static readonly TimeSpan   DefaultWriteTimeout  = TimeSpan.FromMilliseconds(2000);
        public static readonly int        DefaultConcurrentReadRequests = 2;

        private int       _concurrentReadRequests = DefaultConcurrentReadRequests;
        private int       _baudRate               = DefaultBaudRate;
        private int       _dataBits               = DefaultDataBits;
        private Parity    _parity                 = DefaultParity;
        private StopBits  _stopBits               = DefaultStopBits;
        private TimeSpan  _readTimeout            = DefaultReadTimeout;
        private TimeSpan  _writeTimeout           = DefaultWriteTimeout;

        public int BaudRate                
        { 
            get => _baudRate;
            set => _baudRate = value;
        }

        public int DataBits                
        { 
            get => _dataBits;
            set => _dataBits = value;
        }

        public Parity Parity               
        { 
            get => _parity;
            set => _parity = value;
        }

        public StopBits StopBits           
        { 
            get => _stopBits;
            set => _stopBits = value;
        }

        public TimeSpan ReadTimeout        
        { 
            get => _readTimeout;
            set => _readTimeout = value;
        }

        public TimeSpan WriteTimeout       
        { 
            get => _writeTimeout;
            set => _writeTimeout = value;
        }

        public int ConcurrentReadRequests  
        { 
            get => _concurrentReadRequests;
            set
            {
                // Only this property is checked. A negative value makes the guard throw and leaves
                // the stored value unchanged, while zero is accepted. The other setters store
                // whatever they are given.
                CommunityToolkit.Diagnostics.Guard.IsGreaterThanOrEqualTo(value, 0);
                _concurrentReadRequests = value;
            }
        }
    }
}
