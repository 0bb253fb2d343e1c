/*
 * Builds a record repository over a disk image. The config supplies a serial number and image path
 * for the block storage, and an index table path for the repository that reads through that
 * storage. The forwarding base works through that repository. Release disposes the storage and
 * then the repository, once.
 */
using System;

using App.Printing.Storage;
using App.ValidationRules;

using CollectionExtensions;

using Messages;

using Microsoft.Extensions.Logging;

using WellaLio.Core.Services;

using Storage;
using IRecordRepository = App.ValidationRules.IRecordRepository;

namespace App.Printing.Host
{
    internal sealed class CompositeStorage : ForwardingRepository
    {
        private readonly FileBackedStorage _storage;
        private readonly IRecordRepository _repository;
        private bool _disposed;

        public CompositeStorage(ChduLiteFileConfig config, IDateTimeProvider dateTimeProvider, ILoggerFactory loggerFactory)
        {
            if (config == null)
                throw new ArgumentNullException(Strings.Cb());

            // Created first because the repository constructor takes this storage instance.
            _storage = new FileBackedStorage(config.SerialNumber, config.BinaryImageFilePath, loggerFactory);
            _repository = new VirtualStorageRepository2(config.IndexTablePath, _storage, dateTimeProvider, loggerFactory);
        }

        protected override IRecordRepository Repository => _repository;

        protected override void ReleaseResources(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                _storage.Dispose();
                Repository.Dispose();
            }

            _disposed = true;
            base.ReleaseResources(disposing);
        }
    }
}
