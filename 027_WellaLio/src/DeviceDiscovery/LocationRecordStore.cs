#nullable enable
using System;
using System.Globalization;
using System.IO;
using VatRates;
using WellaLio;

namespace DeviceDiscovery;

/// <summary>
/// Writes one text file per location registration request and one per response, named by the record date and the
/// request UUID, in the "Locations" subfolder.
/// </summary>
internal sealed class LocationRecordStore : StorageDirectory
{
    private LocationRecordStore(DirectoryInfo directory)
        : base(directory)
    {
    }

    public static LocationRecordStore Create(RecordDispatcher dispatcher)
    {
        if (dispatcher == null)
        {
            throw new ArgumentNullException(nameof(dispatcher));
        }

        // CreateDirectory also succeeds when the folder already exists.
        return new LocationRecordStore(Directory.CreateDirectory(Path.Combine(dispatcher.FullName, "Locations")));
    }

    public void Save(LocationRegistrationRequestRecord record)
    {
        if (record == null)
        {
            throw new ArgumentNullException(nameof(record));
        }

        Write(record.CreateDate, record.Request.Header.UUID, "request", record.RawRequest);
    }

    public void Save(LocationRegistrationResponseRecord record)
    {
        if (record == null)
        {
            throw new ArgumentNullException(nameof(record));
        }

        // Keyed by the request's UUID, so a response file sits beside its request file and differs
        // only in kind. The date is the response's own, though, and may differ from the request's.
        Write(record.CreateDate, record.Request.UUID, "response", record.RawResponse);
    }

    private void Write(DateTimeOffset date, Guid requestUuid, string kind, string text)
    {
        // The invariant culture keeps the date digits and separators independent of the machine's
        // locale.
        string fileName = string.Format(CultureInfo.InvariantCulture, "{0:yyyy_MM_dd}_{1}_{2}.txt", date, requestUuid, kind);
        using FileStream stream = new FileInfo(Path.Combine(FullName, fileName)).Create();
        stream.WriteText(text);
    }
}
