#nullable enable
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using VatRates;
using WellaLio;

namespace DeviceDiscovery;

/// <summary>
/// Writes the content of each external communication record (e.g. a bank transfer notification) to its own file,
/// named by its time, direction and correlation id, in the "ExternalCommunication" subfolder.
/// </summary>
internal sealed class ExternalCommunicationStore : StorageDirectory
{
    private ExternalCommunicationStore(DirectoryInfo directory)
        : base(directory)
    {
    }

    public static ExternalCommunicationStore Create(RecordDispatcher dispatcher)
    {
        if (dispatcher == null)
        {
            throw new ArgumentNullException(nameof(dispatcher));
        }

        return new ExternalCommunicationStore(Directory.CreateDirectory(Path.Combine(dispatcher.FullName, "ExternalCommunication")));
    }

    public void Save(ExternalCommunicationRecord record)
    {
        if (record == null)
        {
            throw new ArgumentNullException(nameof(record));
        }

        string fileName = string.Format(CultureInfo.InvariantCulture, "{0:yyyy_MM_dd_HH_mm_ss_fff}_{1}_{2}.txt", record.CreateDate, record.Direction, record.CorrelationId);
        File.WriteAllBytes(Path.Combine(FullName, fileName), record.Content.ToArray());
    }
}
