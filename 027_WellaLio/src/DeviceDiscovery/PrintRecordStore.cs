#nullable enable
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using VatRates;
using WellaLio;

namespace DeviceDiscovery;

/// <summary>
/// Writes the content of each print record to its own file, named by the record's creation time, in the "Prints"
/// subfolder.
/// </summary>
internal sealed class PrintRecordStore : StorageDirectory
{
    private PrintRecordStore(DirectoryInfo directory)
        : base(directory)
    {
    }

    public static PrintRecordStore Create(RecordDispatcher dispatcher)
    {
        if (dispatcher == null)
        {
            throw new ArgumentNullException(nameof(dispatcher));
        }

        return new PrintRecordStore(Directory.CreateDirectory(Path.Combine(dispatcher.FullName, "Prints")));
    }

    public void Save(PrintRecord record)
    {
        if (record == null)
        {
            throw new ArgumentNullException(nameof(record));
        }

        string fileName = string.Format(CultureInfo.InvariantCulture, "{0:yyyy_MM_dd_HH_mm_ss_fff}.{1}", record.CreateDate, record.MediaType == "application/pdf" ? "pdf" : "txt");
        File.WriteAllBytes(Path.Combine(FullName, fileName), record.Content.ToArray());
    }
}
