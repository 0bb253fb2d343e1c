using WellaLio.Core.Data;
using WellaLio.Infrastructure.Storage.Core.Domain;
using System;

namespace WellaLio.StorageManagement.Migrations.Domain
{
    /// <summary>
    /// Kontext požiadavky na informácie o tabuľke indexov.
    /// </summary>
    public sealed class IndexTableInfoRequestContext
    {
        /// <summary>
        /// Vytvorí inštanciu kontextu požiadavky na informácie o tabuľke indexov.
        /// </summary>
        /// <param name="dataSource">Adresár údajov.</param>
        /// <exception cref="System.ArgumentException"><c>dataSource</c> je prázdny reťazec.</exception>
        public IndexTableInfoRequestContext(string dataSource)
        {
            // Only the data source is validated; the settable properties may stay null or default.
            if (string.IsNullOrEmpty(dataSource))
            {
                throw new ArgumentException("Hodnota nesmie byť prázdna.", nameof(dataSource));
            }

            DataSource = dataSource;
        }

        /// <summary>
        /// Adresár údajov.
        /// </summary>
        public string DataSource { get; }

        /// <summary>
        /// Verzia štruktúry tabuľky indexov.
        /// </summary>
        public IndexTableVersion? DataSourceVersion { get; set; }

        /// <summary>
        /// Verzia pamäti.
        /// </summary>
        public StorageModel MemoryModel { get; set; }

        /// <summary>
        /// Výrobné číslo pamäti.
        /// </summary>
        public string MemorySerialNumber { get; set; }

        /// <summary>
        /// Názov sériového portu pamäti.
        /// </summary>
        public string MemorySerialPortName { get; set; }
    }
}
