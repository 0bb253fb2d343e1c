/*
 * Maps a receipt registration request between the exchange record, this index row and the
 * ReceiptRequestEntry storage entry, and carries the receipt number with its month and year on top
 * of the shared registration fields. Create builds the row from a ReceiptExchange, and CreateEntry
 * builds the storage entry from a row. With navigation properties on, each converts the paired
 * response through the response class with navigation off and links the two objects. Passing false
 * in that nested call keeps the conversion from recursing.
 */
#nullable enable
using Exchange;
using Storage;
using CashRegister;
using App.Printing.Storage;
using Replies;
using Messages;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WellaLio.Storage.Indexing.Domain.Entities;

namespace WellaLio.Storage.Indexing.Entities
{
    internal sealed class ReceiptRegistrationRequest : RegistrationRequest, IReceiptIdQueryableModel
    {
        public ReceiptRegistrationRequest()
        {
            // The constructor marks the row as a receipt registration; Create later overwrites
            // Type with the exchange request's value.
            Type = RegistrationType.Receipt;
        }

        /// <summary>
        /// Receipt number, month and year are three separate columns and are copied as a group in
        /// both directions.
        /// </summary>
        [Column("ReceiptNumber")]
        public uint ReceiptNumber { get; set; }

        [Column("ReceiptNumberMonth")]
        public byte ReceiptNumberMonth { get; set; }

        [Column("ReceiptNumberYear")]
        public ushort ReceiptNumberYear { get; set; }

        public ReceiptRegistrationResponse Response
        {
            get
            {
                // Throws InvalidCastException if the base response is of another registration
                // subtype.
                return (ReceiptRegistrationResponse)base.Response;
            }
            set
            {
                base.Response = value;
            }
        }

        internal ReceiptRequestEntry ToReceiptRegistrationRequestEntry(bool includeNavigationProperties = true)
        {
            return CreateEntry(this, includeNavigationProperties);
        }

        public override RegistrationBase ToRegistrationRequestEntry(bool includeNavigationProperties = true)
        {
            return ToReceiptRegistrationRequestEntry(includeNavigationProperties);
        }

        internal static ReceiptRegistrationRequest Create(ReceiptExchange exchange, bool includeNavigationProperties)
        {
            if (exchange is null)
            {
                throw new ArgumentNullException(Strings.ExchangeArgumentName());
            }

            // The row starts without a response; a response row is attached below only when
            // navigation is on and the exchange has a response.
            ReceiptRegistrationRequest s = new ReceiptRegistrationRequest()
            {
                Id = exchange.Request.Id,
                Address = exchange.Request.Address,
                BlocksCount = exchange.Request.BlocksCount,
                Date = exchange.Request.Date,
                UUID = exchange.Request.UUID,
                OriginUUID = exchange.Request.OriginUUID,
                SendingCount = exchange.Request.SendingCount,
                Type = exchange.Request.Type,
                CashRegisterCode = exchange.Request.CashRegisterCode,
                InternalId = exchange.Request.InternalId,
                ExternalId = exchange.Request.ExternalId,
                ReceiptNumberYear = exchange.Request.ReceiptNumberYear,
                ReceiptNumberMonth = exchange.Request.ReceiptNumberMonth,
                ReceiptNumber = exchange.Request.ReceiptNumber,

                Response = null,
            };

            // IsProcessed follows the exchange response whenever there is one; SetIsProcessed
            // turns false into null, so only a processed response leaves a visible true.
            if (exchange.Response != null)
            {
                s.SetIsProcessed(exchange.Response.IsProcessed);
            }

            if (includeNavigationProperties)
            {
                if (exchange.Response != null)
                {
                    ReceiptRegistrationResponse t = ReceiptRegistrationResponse.Create(exchange, false);
                    t.Request = s;
                    s.Response = t;
                }
            }
            return s;
        }

        internal static ReceiptRequestEntry CreateEntry(ReceiptRegistrationRequest request, bool includeNavigationProperties)
        {
            ReceiptRequestEntry s = new ReceiptRequestEntry()
            {
                Id = request.Id,
                Address = request.Address,
                BlocksCount = request.BlocksCount,
                Date = request.Date,
                UUID = request.UUID,
                SendingCount = request.SendingCount,
                CashRegisterCode = request.CashRegisterCode,
                ExternalId = request.ExternalId,
                InternalId = request.InternalId,
                OriginUUID = request.OriginUUID,
                ReceiptNumber = request.ReceiptNumber,
                ReceiptNumberMonth = request.ReceiptNumberMonth,
                ReceiptNumberYear = request.ReceiptNumberYear,

                Response = null,
            };
            // The response entry is created without navigation and then linked both ways; a row
            // with no Response gives an entry whose Response stays null.
            if (includeNavigationProperties)
            {
                ReceiptRegistrationResponse t = request.Response;
                if (t != null)
                {
                    ReceiptResponse u = ReceiptRegistrationResponse.CreateEntry(t, false);
                    s.Response = u;
                    u.Request = s;
                }
            }
            return s;
        }
    }
}
