/*
 * Builds the 403 problem response for an invalid receipt number. It copies the message and, when
 * the exception names a receipt, that receipt's identifier as a DTO.
 */
using System;
using WellaLio.API.DTOs;

namespace WellaLio.API;

internal sealed class InvalidReceiptNumberApiProblemDetails
: ApiProblemDetails
{
    public InvalidReceiptNumberApiProblemDetails()
    {
        Title  = "Neplatné čislo dokladu";
        Code   = ApiErrorCode.InvalidReceiptNumber;
        Status = 403;
        Type   = "https://docs.vendor.example/docs/webapi/apierrorcodes.html#-103-invalidreceiptnumber";
    }

    public InvalidReceiptNumberApiProblemDetails(InvalidReceiptNumberException ex)
    : this()
    {
        if (ex is null)
            throw new ArgumentNullException(nameof(ex));

        this.Detail = ex.Message;
        // The receipt identifier is wrapped only when present; without one, Id stays null and no
        // ReceiptIdDTO is constructed.
        this.Id = ex.ReceiptId is null ? null : new ReceiptIdDTO(ex.ReceiptId);
    }

    public ReceiptIdDTO Id { get; set; }
}
