/*
 * Configures the index table loader for a file image. It hands the index table path, the
 * file-backed storage, the default JSON serializer, unsupported printer status providers and a
 * license verifier to the base, and it reports itself as virtual with the image model.
 */
using BlockStorage;

using CashRegister;

using GarleLia.Results;

using LicenseVerification;

using Microsoft.Extensions.Logging;

using WellaLio;
using WellaLio.Core.Services;
using WellaLio.Core.Data;

namespace App.Printing.Storage
{
    internal sealed class VirtualStorageRepository2 : IndexTableLoader
    {
        public VirtualStorageRepository2(string indexTablePath, FileBackedStorage storage, IDateTimeProvider dateTimeProvider, ILoggerFactory loggerFactory)
            : base(indexTablePath, storage, DefaultJsonSerializer.Instance, UnsupportedPrinterStatusInfoProvider.Instance, UnsupportedPrinterStatusProvider.Instance, new LicenseVerifier(), dateTimeProvider, loggerFactory)
        { }

        public override bool IsVirtual => true;

        public override StorageModel StorageModel => StorageModel.ChduLiteImage;

        /// <summary>
        /// Returns true for any product ID, so no product check rejects the image.
        /// </summary>
        protected override bool CanHandleProduct(ProductId productId)
        {
            return true;
        }
    }
}
