#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;

namespace WellaLio.Storage.DTOs;

internal sealed class PrintRecordDTO
{
    /// <summary>
    /// For deserializers. Content stays null until it is set, and ToPrintRecord would then throw.
    /// </summary>
    public PrintRecordDTO()
    {
    }
    public PrintRecordDTO(PrintRecord model)
    {
        if (model is null)
        {
            throw (new ArgumentNullException(nameof(model)));
        }

        CreateDate = model.CreateDate;
        // Copies the bytes, so later edits to the list do not reach the model.
        Content = model.Content.ToList();
        MediaType = model.MediaType;
    }

    public DateTimeOffset CreateDate { get; set; }
    public List<byte> Content { get; set; } = null!;
    public string? MediaType { get; set; }

    public PrintRecord ToPrintRecord()
    {
        var rec = new PrintRecord(CreateDate, Content.ToArray(), MediaType);

        return (rec);
    }
}
