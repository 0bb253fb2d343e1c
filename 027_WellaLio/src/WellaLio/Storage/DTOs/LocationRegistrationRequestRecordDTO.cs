/*
 * Keeps a location registration request both as a structured DTO and as the raw request string,
 * and rebuilds the record from the two.
 */
#nullable enable

using System;

namespace WellaLio.Storage.DTOs;

internal sealed class LocationRegistrationRequestRecordDTO
{
    public LocationRegistrationRequestRecordDTO()
    {
    }
    public LocationRegistrationRequestRecordDTO(LocationRegistrationRequestRecord model)
    {
        if (model is null)
        {
            throw (new ArgumentNullException(nameof(model)));
        }

        // The request DTO is always built here, so a null model.Request makes
        // LocationRegistrationRequestDTO throw.
        Request = new LocationRegistrationRequestDTO(model.Request);
        RawRequest = model.RawRequest;
    }

    public LocationRegistrationRequestDTO? Request { get; set; }
    public string RawRequest { get; set; } = null!;

    public LocationRegistrationRequestRecord ToLocationRegistrationRequestRecord()
    {
        var req = Request?.ToLocationRegistrationRequest();

        return (new LocationRegistrationRequestRecord(req, RawRequest));
    }
}
