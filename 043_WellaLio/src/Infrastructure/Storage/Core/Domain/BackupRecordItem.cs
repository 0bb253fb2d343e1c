/*
 * Immutable set of nullable record addresses tied to one cash register code. It holds the last
 * certificate and identity addresses, the last receipt and location request and response
 * addresses, and the first unprocessed request address. BackupRecord reads
 * FirstUnprocessedRequestAddress from each item to find the lowest value across all items.
 */
using System;
using WellaLio.Core.Data;

namespace WellaLio.Infrastructure.Storage.Core.Domain
{
    internal sealed class BackupRecordItem
    {
        public BackupRecordItem(
            ORPCode cashRegisterCode,
            uint? lastCertificateRecordAddress,
            uint? lastIdentityRecordAddress,
            uint? lastReceiptRequestAddress,
            uint? lastReceiptResponseAddress,
            uint? lastLocationRequestAddress,
            uint? lastLocationResponseAddress,
            uint? firstUnprocessedRequestAddress)
        {
            // The register code is the only argument that must not be null; every address may be
            // null.
            CashRegisterCode = cashRegisterCode ?? throw new ArgumentNullException(nameof(cashRegisterCode));
            LastCertificateRecordAddress = lastCertificateRecordAddress;
            LastIdentityRecordAddress = lastIdentityRecordAddress;
            LastReceiptRequestAddress = lastReceiptRequestAddress;
            LastReceiptResponseAddress = lastReceiptResponseAddress;
            LastLocationRequestAddress = lastLocationRequestAddress;
            LastLocationResponseAddress = lastLocationResponseAddress;
            FirstUnprocessedRequestAddress = firstUnprocessedRequestAddress;
        }

        public ORPCode CashRegisterCode { get; }
        public uint? LastCertificateRecordAddress { get; }
        public uint? LastIdentityRecordAddress { get; }
        public uint? LastReceiptRequestAddress { get; }
        public uint? LastReceiptResponseAddress { get; }
        public uint? LastLocationRequestAddress { get; }
        public uint? LastLocationResponseAddress { get; }
        /// <summary>
        /// Read by BackupRecord.GetLowestUnprocessedRequestAddress, where a null value leaves this
        /// item out of the minimum.
        /// </summary>
        public uint? FirstUnprocessedRequestAddress { get; }
    }
}
