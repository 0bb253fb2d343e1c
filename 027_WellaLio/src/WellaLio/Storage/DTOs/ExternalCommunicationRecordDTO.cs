/*
 * Holds an ExternalCommunicationRecord in settable form: create date, content bytes, system name,
 * direction, and optional endpoint, media type and correlation id. The constructor copies each
 * value out of the model, and ToExternalCommunicationRecord passes them back by position.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;

namespace WellaLio.Storage.DTOs;

internal sealed class ExternalCommunicationRecordDTO
{
    public ExternalCommunicationRecordDTO()
    {
    }
    public ExternalCommunicationRecordDTO(ExternalCommunicationRecord model)
    {
        if (model is null)
        {
            throw (new ArgumentNullException(nameof(model)));
        }

        CreateDate = model.CreateDate;
        // Content is stored as a List<byte> and is turned back into an array when the record is
        // rebuilt.
        Content = model.Content.ToList();
        System = model.System;
        Direction = model.Direction;
        Endpoint = model.Endpoint;
        MediaType = model.MediaType;
        CorrelationId = model.CorrelationId;
    }

    public DateTimeOffset CreateDate { get; set; }
    public List<byte> Content { get; set; } = null!;
    public string System { get; set; } = null!;
    public CommunicationDirection Direction { get; set; }
    public string? Endpoint { get; set; }
    public string? MediaType { get; set; }
    public string? CorrelationId { get; set; }

    public ExternalCommunicationRecord ToExternalCommunicationRecord()
    {
        // Endpoint, media type and correlation id may be null and pass through unchanged.
        var rec = new ExternalCommunicationRecord(CreateDate, Content.ToArray(), System, Direction, Endpoint, MediaType, CorrelationId);

        return (rec);
    }
}
