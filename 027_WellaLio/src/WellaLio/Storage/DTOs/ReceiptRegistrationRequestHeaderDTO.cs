/*
 * Adds the receipt header's exception flag to the shared header fields and rebuilds a
 * ReceiptRegistrationRequestHeader from them.
 */
#nullable enable

using System;
using WellaLio.Core.Data;

namespace WellaLio.Storage.DTOs;

internal sealed class ReceiptRegistrationRequestHeaderDTO
    : RegistrationRequestHeaderDTO
{
    public ReceiptRegistrationRequestHeaderDTO()
    {
    }
    public ReceiptRegistrationRequestHeaderDTO(ReceiptRegistrationRequestHeader header)
        : base(header)
    {
        if (header is null)
        {
            throw (new ArgumentNullException(nameof(header)));
        }

        // Exception is a bool flag copied from the header, not an exception object.
        Exception = header.Exception;
    }

    public bool Exception { get; set; }

    internal ReceiptRegistrationRequestHeader ToReceiptRegistrationRequestHeader()
    {
        var uuid = Guid.Parse(UUID);
        var originUuid = Guid.Parse(OriginUUID);

        // The origin UUID comes before the UUID, and the exception flag goes last.
        return (new ReceiptRegistrationRequestHeader(RequestDate, SendingCount, (SWID)this.SWID, originUuid, uuid, Exception));
    }
}
