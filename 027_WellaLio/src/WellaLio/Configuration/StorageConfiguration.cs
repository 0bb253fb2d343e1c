/*
 * Settings for the storage device. The defaults are model ChduSk, location COM3, a 1200 ms
 * response timeout and a 19200 baud rate. Location must be non-blank, and the timeout and baud
 * rate must be positive. SerialNumber and IndexTableFilePath are unvalidated and stay null unless
 * assigned. The copy constructor copies all six values through the same setters.
 */
using System;

namespace WellaLio.Configuration
{
    public sealed record StorageConfiguration
    {
        public const string DefaultChduSerialPortName = "COM3";
        /// <summary>
        /// Unlike the other defaults, this one is a private static field, so callers cannot read
        /// it.
        /// </summary>
        private static readonly StorageModel DefaultStorageModel = StorageModel.ChduSk;
        public const int DefaultChduResponseTimeoutMilliseconds = 1200;
        public const int DefaultChduPrinterBaudRate = 19200;

        private string chduSerialPortName;
        private int chduResponseTimeoutMilliseconds;
        private int chduPrinterBaudRate;

        public StorageConfiguration()
        {
            StorageModel = DefaultStorageModel;
            Location = DefaultChduSerialPortName;
            ChduResponseTimeoutMilliseconds = DefaultChduResponseTimeoutMilliseconds;
            ChduPrinterBaudRate = DefaultChduPrinterBaudRate;
        }

        /// <summary>
        /// The validated values already passed these setters on the source, so copying them cannot
        /// throw; the two unvalidated strings are copied as they are, null included.
        /// </summary>
        public StorageConfiguration(StorageConfiguration configuration)
        {
            if (configuration is null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            SerialNumber = configuration.SerialNumber;
            StorageModel = configuration.StorageModel;
            IndexTableFilePath = configuration.IndexTableFilePath;
            Location = configuration.Location;
            ChduResponseTimeoutMilliseconds = configuration.ChduResponseTimeoutMilliseconds;
            ChduPrinterBaudRate = configuration.ChduPrinterBaudRate;
        }

        /// <summary>
        /// The serial number of the storage device; null when not configured.
        /// </summary>
        public string SerialNumber { get; set; }

        public StorageModel StorageModel { get; set; }

        public string IndexTableFilePath { get; set; }

        /// <summary>
        /// Backed by chduSerialPortName; null, empty or whitespace-only values throw.
        /// </summary>
        public string Location
        {
            get => chduSerialPortName;
            set
            {
                if (String.IsNullOrWhiteSpace(value))
                {
                    throw new ArgumentException("Hodnota nesmie byť prázdna", nameof(value));
                }

                chduSerialPortName = value;
            }
        }

        /// <summary>
        /// Zero and negatives throw; 1 ms is the smallest accepted timeout.
        /// </summary>
        public int ChduResponseTimeoutMilliseconds
        {
            get => chduResponseTimeoutMilliseconds;
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }

                chduResponseTimeoutMilliseconds = value;
            }
        }

        /// <summary>
        /// Zero and negatives throw; any positive rate is accepted without checking against
        /// standard baud values.
        /// </summary>
        public int ChduPrinterBaudRate
        {
            get => chduPrinterBaudRate;
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }

                chduPrinterBaudRate = value;
            }
        }
    }
}
