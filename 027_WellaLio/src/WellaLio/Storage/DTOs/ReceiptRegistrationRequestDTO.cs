/*
 * Stores a receipt registration request as a string id, an optional external id, and optional
 * header and receipt data DTOs. ToReceiptRegistrationRequest parses the id, rebuilds header and
 * data only when present, and converts the external id to Identifier, as
 * LocationRegistrationRequestDTO does.
 */
#nullable enable

using System;
using WellaLio.Core.Data;

namespace WellaLio.Storage.DTOs;

internal sealed class ReceiptRegistrationRequestDTO
{
    public ReceiptRegistrationRequestDTO()
    {
    }
    public ReceiptRegistrationRequestDTO(ReceiptRegistrationRequest model)
    {
        if (model is null)
        {
            throw (new ArgumentNullException(nameof(model)));
        }

        // The Guid is kept as text and must round-trip through Guid.Parse in
        // ToReceiptRegistrationRequest.
        Id = model.Id.ToString();
        ExternalId = (string?)model.ExternalId;

        if (model.Header is not null)
        {
            Header = new ReceiptRegistrationRequestHeaderDTO(model.Header);
        }

        if (model.Data is not null)
        {
            this.Data = new ReceiptRegistrationRequestReceiptDTO(model.Data);
        }
    }

    public string Id { get; set; } = null!;
    public string? ExternalId { get; set; }
    public ReceiptRegistrationRequestHeaderDTO? Header { get; set; }
    public ReceiptRegistrationRequestReceiptDTO? Data { get; set; }

    public ReceiptRegistrationRequest ToReceiptRegistrationRequest()
    {
        // An id that is not a GUID throws FormatException before any nested part is rebuilt.
        var id = Guid.Parse(Id);
        var header = Header?.ToReceiptRegistrationRequestHeader();
        var recData = this.Data?.ToReceiptRegistrationRequestReceipt();

        var request = new ReceiptRegistrationRequest(id, (Identifier)ExternalId, header, recData);

        return (request);
    }
}
