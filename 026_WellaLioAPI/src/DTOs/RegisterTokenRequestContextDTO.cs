/*
 * Copies a token's request context into plain serializable values, with Id, UUID and OriginUUID
 * exposed as their string forms. The type, external id, create date, cash register code, receipt
 * number and sending count are carried over as values. A null context is rejected with
 * ArgumentNullException.
 */
using JsonSubTypes;
using Newtonsoft.Json;
using System;

namespace WellaLio.API.DTOs;

public class RegisterTokenRequestContextDTO
{
    public RegisterTokenRequestContextDTO()
    {

    }

    public RegisterTokenRequestContextDTO(RegisterTokenRequestContext context)
    {
        if (context == null) throw new ArgumentNullException(nameof(context));

        Type = context.Type;
        // Identifiers are stored as text through ToString, so consumers receive strings rather
        // than the context's own identifier types.
        Id = context.Id.ToString();
        ExternalId = context.ExternalId;
        UUID = context.UUID.ToString();
        OriginUUID = context.OriginUUID.ToString();
        CreateDate = context.CreateDate;
        CashRegisterCode = context.CashRegisterCode;
        // The receipt number goes through an explicit cast to the nullable uint this DTO exposes.
        ReceiptNumber = (uint?)context.ReceiptNumber;
        SendingCount = context.SendingCount;
    }

    public RegistrationType Type { get; set; }

    public string Id { get; set; }
    public string ExternalId { get; set; }

    public string UUID { get; set; }
    public string OriginUUID { get; set; }

    public DateTimeOffset CreateDate { get; set; }

    public string CashRegisterCode { get; set; }

    public uint? ReceiptNumber { get; set; }

    public uint SendingCount { get; set; }
}
