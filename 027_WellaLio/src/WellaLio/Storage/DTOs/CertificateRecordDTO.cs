/*
 * Flattens a CertificateRecord into an alias string, a create date and raw bytes.
 * ToCertificateRecord rebuilds a Certificate from the alias and bytes, then wraps it with the
 * date.
 */
#nullable enable

using System;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Records;

namespace WellaLio.Storage.DTOs;

internal sealed class CertificateRecordDTO
{
    public CertificateRecordDTO()
    {
    }
    public CertificateRecordDTO(CertificateRecord model)
    {
        if (model is null)
        {
            throw (new ArgumentNullException(nameof(model)));
        }

        Alias = (string)model.Certificate.Alias;
        CreateDate = model.CreateDate;
        // The raw data is materialized as a byte array, the form this property holds and the
        // Certificate constructor in ToCertificateRecord receives.
        CertificateRawData = model.Certificate.RawData.ToArray();
    }

    public string Alias { get; set; } = null!;
    public DateTimeOffset CreateDate { get; set; }
    public byte[] CertificateRawData { get; set; } = Array.Empty<byte>();

    public CertificateRecord ToCertificateRecord()
    {
        var cert = new Certificate((CertificateAlias)Alias, CertificateRawData);

        return (new CertificateRecord(CreateDate, cert));
    }
}
