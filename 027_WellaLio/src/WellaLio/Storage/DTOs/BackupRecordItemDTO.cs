/*
 * Mirrors an IndexEntry2 as a cash register code string plus seven nullable record addresses, so
 * the entry can be stored and later rebuilt. Addresses are copied as they stand, null included.
 */
#nullable enable

using System;
using CollectionExtensions;

namespace WellaLio.Storage.DTOs;

internal sealed class BackupRecordItemDTO
{
    public BackupRecordItemDTO()
    {
    }
    public BackupRecordItemDTO(IndexEntry2 model)
    {
        if (model is null)
        {
            throw (new ArgumentNullException(nameof(model)));
        }

        // The code is kept as a plain string and turned back into an ORPCode by explicit
        // conversion in ToBackupRecordItem.
        CashRegisterCode = (string)model.CashRegisterCode;
        LastCertificateRecordAddress = model.LastCertificateRecordAddress;
        LastIdentityRecordAddress = model.LastIdentityRecordAddress;
        LastReceiptRequestAddress = model.LastReceiptRequestAddress;
        LastReceiptResponseAddress = model.LastReceiptResponseAddress;
        LastLocationRequestAddress = model.LastLocationRequestAddress;
        LastLocationResponseAddress = model.LastLocationResponseAddress;
        FirstUnprocessedReqestAddress = model.FirstUnprocessedRequestAddress;
    }

    public string CashRegisterCode { get; set; } = null!;
    public uint? LastCertificateRecordAddress { get; set; }
    public uint? LastIdentityRecordAddress { get; set; }
    public uint? LastReceiptRequestAddress { get; set; }
    public uint? LastReceiptResponseAddress { get; set; }
    public uint? LastLocationRequestAddress { get; set; }
    public uint? LastLocationResponseAddress { get; set; }
    public uint? FirstUnprocessedReqestAddress { get; set; }

    public IndexEntry2 ToBackupRecordItem()
    {
        // The constructor takes the addresses by position: certificate, identity, receipt request,
        // receipt response, location request, location response, then first unprocessed request.
        // Swapping two of them would compile but store values under the wrong kind.
        return (new IndexEntry2((ORPCode)CashRegisterCode, LastCertificateRecordAddress, LastIdentityRecordAddress, LastReceiptRequestAddress, LastReceiptResponseAddress, LastLocationRequestAddress, LastLocationResponseAddress, FirstUnprocessedReqestAddress));
    }
}
