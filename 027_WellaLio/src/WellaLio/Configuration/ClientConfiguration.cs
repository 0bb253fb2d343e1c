/*
 * Holds the root client settings: one instance of each sub-configuration, plus a culture and a
 * data file path. The constructor builds the sub-configurations once and exposes them through
 * get-only properties, so callers change them in place rather than replacing them. The constructor
 * also assigns through the validating setters, so the defaults pass the same null and blank checks
 * as later values.
 */
using System;
using System.Globalization;

namespace WellaLio.Configuration
{
    public sealed class ClientConfiguration
    {
        private const string DefaultClientDataFileName = "client.dat";
        private const string DefaultCultureName = "sk-SK";

        /// <summary>
        /// Built once when the type is loaded and shared by every ClientConfiguration whose culture
        /// is left at the default.
        /// </summary>
        private static readonly CultureInfo DefaultCultureInfo = new CultureInfo(DefaultCultureName);

        private string dataFilePath;
        private CultureInfo cultureInfo;

        public ClientConfiguration()
        {
            Storage = new StorageConfiguration();
            GarleLiaClient = new GarleLiaClientConfiguration();
            QueueProcessor = new QueueProcessorConfiguration();
            DateTimeProvider = new DateTimeProviderConfiguration();
            ConnectivityMonitor = new InternetConnectivityMonitorConfiguration();
            Printers = new PrintersConfiguration();
            CultureInfo = DefaultCultureInfo;
            // A bare file name; this class does not turn it into an absolute path.
            DataFilePath = DefaultClientDataFileName;
        }

        public CultureInfo CultureInfo
        {
            get => cultureInfo;
            set => cultureInfo = value ?? throw new ArgumentNullException(nameof(value));
        }

        public string DataFilePath
        {
            get => dataFilePath;
            set
            {
                // Null, empty and whitespace-only values all throw before the field is written, so
                // the getter keeps returning the last accepted path.
                if (string.IsNullOrWhiteSpace(value))
                    throw new ArgumentException("Hodnota nesmie byť prázdna", nameof(value));

                dataFilePath = value;
            }
        }

        public StorageConfiguration Storage { get; }
        public GarleLiaClientConfiguration GarleLiaClient { get; }
        public QueueProcessorConfiguration QueueProcessor { get; }
        public DateTimeProviderConfiguration DateTimeProvider { get; }
        public InternetConnectivityMonitorConfiguration ConnectivityMonitor { get; }
        public PrintersConfiguration Printers { get; }
    }
}
