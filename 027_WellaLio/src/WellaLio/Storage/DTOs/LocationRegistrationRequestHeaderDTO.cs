/*
 * Adds conversion back to a LocationRegistrationRequestHeader on top of the header fields copied
 * by RegistrationRequestHeaderDTO.
 */
#nullable enable

using System;
using WellaLio.Core.Data;

namespace WellaLio.Storage.DTOs;

internal sealed class LocationRegistrationRequestHeaderDTO
    : RegistrationRequestHeaderDTO
{
    public LocationRegistrationRequestHeaderDTO()
    {
    }
    public LocationRegistrationRequestHeaderDTO(LocationRegistrationRequestHeader model)
        : base(model)
    {
    }

    internal LocationRegistrationRequestHeader ToLocationRegistrationRequestHeader()
    {
        // Both UUID strings must parse as GUIDs, and the origin UUID goes before the UUID in the
        // constructor call.
        var uuid = Guid.Parse(UUID);
        var originUuid = Guid.Parse(OriginUUID);

        return (new LocationRegistrationRequestHeader(RequestDate, SendingCount, (SWID)this.SWID, originUuid, uuid));
    }
}
