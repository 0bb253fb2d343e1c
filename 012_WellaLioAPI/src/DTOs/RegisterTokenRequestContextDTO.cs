/*
 * Flattens a RegisterTokenRequestContext into plain properties for the API. The constructor copies
 * each field once and rejects a null context.
 */
using System;

namespace WellaLio.API.DTOs
{
    public class RegisterTokenRequestContextDTO
    {
        public RegisterTokenRequestContextDTO() { }

        public RegisterTokenRequestContextDTO(RegisterTokenRequestContext context)
        {
            if (context is null) throw new ArgumentNullException(nameof(context));

            Type = context.Type;
            // Id, UUID and OriginUUID become text through ToString, so their format is whatever
            // those types produce.
            Id = context.Id.ToString();
            ExternalId = context.ExternalId;
            UUID = context.UUID.ToString();
            OriginUUID = context.OriginUUID.ToString();
            CreateDate = context.CreateDate;
            CashRegisterCode = context.CashRegisterCode;
            // The explicit cast to uint? lets a missing receipt number stay null.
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
}
