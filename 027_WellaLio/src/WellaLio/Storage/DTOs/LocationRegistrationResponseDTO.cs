/*
 * Extends the shared response DTO with an optional location result. ToLocationRegistrationResponse
 * requires exactly one of Result and Error, the latter from the base class, and builds the
 * response through the matching constructor.
 */
#nullable enable

using System;

namespace WellaLio.Storage.DTOs;

internal sealed class LocationRegistrationResponseDTO
    : RegistrationResponseDTO
{
    public LocationRegistrationResponseDTO()
    {
    }
    public LocationRegistrationResponseDTO(LocationRegistrationResponse model)
        : base(model)
    {
        // The result DTO is created only when the model has a result; Error is filled by the base
        // constructor.
        if (model.Result is not null)
        {
            Result = new LocationRegistrationResultDTO(model.Result);
        }
    }

    public LocationRegistrationResultDTO? Result { get; set; }

    public LocationRegistrationResponse ToLocationRegistrationResponse()
    {
        // Having both set is checked first, so only the result-or-error branches below remain.
        if (Result is not null && Error is not null)
        {
            throw (new InvalidOperationException("Cannot compose LocationRegistrationResponse with both Result and Error properties."));
        }

        LocationRegistrationResponse res;

        if (Result is not null)
        {
            res = new LocationRegistrationResponse(Result.ToLocationRegistrationResult());
        }
        else if (Error is not null)
        {
            res = new LocationRegistrationResponse(Error.ToGarleLiaError());
        }
        else
        {
            // Neither is set, for example an empty stored object.
            throw (new InvalidOperationException("Cannot compose LocationRegistrationResponse with no data."));
        }

        return (res);
    }
}
