using System;
using System.Collections.Generic;
using WellaLio.Core.Data;

namespace WellaLio;
/// <summary>
/// The registration requests of one receipt (every sending of it) with the response to them, if one was received.
/// </summary>
internal sealed record ReceiptRegistrationRequestResponseRecord(IReadOnlyList<ReceiptRegistrationRequestRecord> Requests, ReceiptRegistrationResponseRecord? Response)
{
    /// <summary>
    /// A receipt is processed once a response to its requests was received.
    /// </summary>
    public bool IsProcessed => Response is not null;

    public DateTimeOffset ReceiptDate => Requests[0].Request.Data.CreateDate;

    public ReceiptNumber ReceiptNumber => Requests[0].Request.Data.ReceiptNumber;
}
