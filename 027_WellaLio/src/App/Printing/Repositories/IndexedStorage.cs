/*
 * Builds a file-backed repository from StorageSettings: a BinaryStorage over the image file plus a
 * VirtualStorageRepository over the index table, which is given that same device. The repository
 * is exposed to the ForwardingRepository base through the Repository property, and disposal
 * releases the device and then the repository.
 */
using System;
using App.Printing.Storage;
using App.ValidationRules;
using CollectionExtensions;
using Microsoft.Extensions.Logging;
using WellaLio.Core.Services;
using Storage;
using IRecordRepository = App.ValidationRules.IRecordRepository;

namespace App.Printing.Repositories
{
    internal sealed class IndexedStorage : ForwardingRepository
    {
        // Device
        private readonly BinaryStorage m_Device;
        private readonly IRecordRepository m_Repository;

        public IndexedStorage(StorageSettings info, IDateTimeProvider dateTimeProvider, ILoggerFactory loggerFactory)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }
            m_Device = new BinaryStorage(info.SerialNumber, info.BinaryImageFilePath, factory: loggerFactory);
            // The device is created first because the repository constructor receives it.
            m_Repository = new VirtualStorageRepository(filePath: info.IndexTablePath, m_Device, dateTimeProvider, loggerFactory);
        }

        protected override IRecordRepository Repository => m_Repository;

        //- Dispose -//
        private bool disposed;

        protected override void ReleaseResources(bool disposing)
        {
            // A repeated call returns here, so base.ReleaseResources also runs only once.
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                m_Device.Dispose();
                Repository.Dispose();
            }

            disposed = true;

            base.ReleaseResources(disposing);
        }
    }
}
