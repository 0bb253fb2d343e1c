using WellaLio.Core.Data;
using WellaLio.Infrastructure.Storage.Core.Domain;
using System;

namespace WellaLio.StorageManagement.Migrations.Domain
{
    /// <summary>
    /// Kontext požiadavky na informácie o tabuľke indexov.
    /// </summary>
    public sealed class IndexTableInfoContext
    {
        /// <summary>
        /// Vytvorí inštanciu kontextu požiadavky na informácie o tabuľke indexov.
        /// </summary>
        /// <param name="dataSource">Adresár údajov.</param>
        /// <param name="version">Verzia štruktúry tabuľky indexov.</param>
        /// <param name="storageId">Identifikátor úložiska.</param>
        /// <exception cref="System.ArgumentException"><c>dataSource</c> je prázdny reťazec.</exception>
        public IndexTableInfoContext(string dataSource, IndexTableVersion? version, StorageId storageId)
            : this(dataSource, version, storageId?.MemoryModel, storageId.SerialNumber)
        {
        }

        /// <summary>
        /// Vytvorí inštanciu kontextu požiadavky na informácie o tabuľke indexov.
        /// </summary>
        /// <param name="dataSource">Adresár údajov.</param>
        /// <param name="memoryModel">Verzia pamäti.</param>
        /// <param name="memorySerialNumber">Výrobné číslo pamäti.</param>
        /// <exception cref="System.ArgumentException"><c>dataSource</c> je prázdny reťazec.</exception>
        public IndexTableInfoContext(string dataSource, StorageModel memoryModel, string memorySerialNumber)
            : this(dataSource, null, memoryModel, memorySerialNumber)
        {
        }

        /// <summary>
        /// Vytvorí inštanciu kontextu požiadavky na informácie o tabuľke indexov.
        /// </summary>
        /// <param name="dataSource">Adresár údajov.</param>
        /// <param name="version">Verzia štruktúry tabuľky indexov.</param>
        /// <param name="memoryModel">Verzia pamäti.</param>
        /// <param name="memorySerialNumber">Výrobné číslo pamäti.</param>
        /// <exception cref="System.ArgumentException"><c>dataSource</c> je prázdny reťazec.</exception>
        public IndexTableInfoContext(string dataSource, IndexTableVersion? version, StorageModel memoryModel, string memorySerialNumber)
        {
            // Both null and empty values are rejected, which matches the exception the
            // documentation describes.
            if (string.IsNullOrEmpty(dataSource))
            {
                throw new ArgumentException("Hodnota nesmie byť prázdna.", nameof(dataSource));
            }

            DataSource = dataSource;
            // A null version leaves the index table structure version unspecified; the
            // two-argument overload always passes null.
            Version = version;
            MemoryModel = memoryModel;
            MemorySerialNumber = memorySerialNumber;
        }

        /// <summary>
        /// Adresár údajov.
        /// </summary>
        public string DataSource { get; }

        /// <summary>
        /// Verzia štruktúry tabuľky indexov.
        /// </summary>
        public IndexTableVersion? Version { get; }

        /// <summary>
        /// Verzia pamäti.
        /// </summary>
        public StorageModel MemoryModel { get; }

        /// <summary>
        /// Výrobné číslo pamäti.
        /// </summary>
        public string MemorySerialNumber { get; }
    }
}
