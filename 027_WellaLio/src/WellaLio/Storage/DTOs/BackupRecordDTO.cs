/*
 * Converts a RecordSummary to and from a shape with public setters for storage. The constructor
 * wraps each item in a BackupRecordItemDTO, and ToBackupRecord turns them back into entries for a
 * new summary.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using BlockStorage;
using CollectionExtensions;

namespace WellaLio.Storage.DTOs;

internal sealed class BackupRecordDTO
{
    public BackupRecordDTO()
    {
    }
    public BackupRecordDTO(RecordSummary model)
    {
        if (model is null)
        {
            throw (new ArgumentNullException(nameof(model)));
        }

        CreateDate = model.CreateDate;
        LastBackupAddress = model.LastBackupAddress;
        Items = model.Items.Select(i => new BackupRecordItemDTO(i)).ToList();
    }

    public DateTimeOffset CreateDate { get; set; }
    public uint? LastBackupAddress { get; set; }
    public List<BackupRecordItemDTO>? Items { get; set; }

    public RecordSummary ToBackupRecord()
    {
        // Items must be set before this call; the null-forgiving operator only silences the
        // warning, so a null list throws when Select runs.
        var items = Items!.Select(i => i.ToBackupRecordItem()).ToReadOnlyCollection();

        return (new RecordSummary(CreateDate, LastBackupAddress, items));
    }
}
