/*
 * Adapts IndexTableLoader to the image-file device. It passes the index table path and
 * BinaryStorage to the base, together with the default serializer, unsupported printer-status
 * providers and a new license verifier.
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
    internal sealed class VirtualStorageRepository : IndexTableLoader
    {
        public VirtualStorageRepository(string filePath, BinaryStorage device, IDateTimeProvider dateTimeProvider, ILoggerFactory loggerFactory)
        : base(filePath,device, DefaultJsonSerializer.Instance,UnsupportedPrinterStatusInfoProvider.Instance,UnsupportedPrinterStatusProvider.Instance,new LicenseVerifier(), dateTimeProvider, loggerFactory)
        {
        }

        public override bool IsVirtual => true;

        public override StorageModel StorageModel => StorageModel.ChduSkImage;

        /// <summary>
        /// Accepting every ProductId means no product filter applies to this device.
        /// </summary>
        protected override bool CanHandleProduct(ProductId productId) => true;
    }
}
