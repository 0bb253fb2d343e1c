/*
 * Adds the location response to the record fields of RegistrationResponseRecordDTO. It rebuilds
 * the full record from create date, request, response and raw response.
 */
#nullable enable

using System;

namespace WellaLio.Storage.DTOs;

internal sealed class LocationRegistrationResponseRecordDTO
    : RegistrationResponseRecordDTO
{
    public LocationRegistrationResponseRecordDTO()
    {
    }
    public LocationRegistrationResponseRecordDTO(LocationRegistrationResponseRecord model)
        : base(model)
    {
        if (model is null)
        {
            throw (new ArgumentNullException(nameof(model)));
        }

        Response = new LocationRegistrationResponseDTO(model.Response);
    }

    public LocationRegistrationResponseDTO? Response { get; set; }

    public LocationRegistrationResponseRecord ToLocationRegistrationResponseRecord()
    {
        // Request, CreateDate and RawResponse come from the base class; a missing request or
        // response is passed as null.
        var req = Request?.ToRegistrationResponseRequest();
        var res = Response?.ToLocationRegistrationResponse();

        return (new LocationRegistrationResponseRecord(CreateDate, req, res, RawResponse));
    }
}
