/*
 * Maps a receipt registration response between the exchange record, this index row and the
 * ReceiptResponse storage entry. Create requires the exchange's response part, and CreateEntry
 * converts a row. Both can also build the request side with navigation off and link the pair both
 * ways, so the recursion stops after one step.
 */
#nullable enable
using Exchange;
using Storage;
using CashRegister;
using App.Printing.Storage;
using Replies;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WellaLio.Storage.Indexing.Entities
{
    internal sealed class ReceiptRegistrationResponse : RegistrationResponse
    {
        /// <summary>
        /// Throws InvalidCastException if the base request holds another registration subtype.
        /// </summary>
        public ReceiptRegistrationRequest Request
        {
            get
            {
                return (ReceiptRegistrationRequest)base.Request;
            }
            set
            {
                base.Request = value;
            }
        }

        internal ReceiptResponse ToReceiptRegistrationResponseEntry(bool includeNavigationProperties = true)
        {
            return CreateEntry(this, includeNavigationProperties);
        }

        public override ResponseBase ToRegistrationResponseEntry(bool includeNavigationProperties = true)
        {
            return ToReceiptRegistrationResponseEntry(includeNavigationProperties);
        }

        internal static ReceiptRegistrationResponse Create(ReceiptExchange exchange, bool includeNavigationProperties)
        {
            if (exchange is null)
            {
                throw new ArgumentNullException(Messages.Strings.ExchangeArgumentName());
            }
            // A missing response part is rejected with ArgumentException naming the exchange
            // argument, because the fields below are read from it.
            if (exchange.Response is null)
            {
                throw new ArgumentException(Messages.Strings.GetTableString2696(), Messages.Strings.ExchangeArgumentName());
            }
            // Type and IsProcessed come from the exchange response, while the cash register code
            // is read from the exchange request.
            ReceiptRegistrationResponse s = new ReceiptRegistrationResponse()
            {
                Id = exchange.Response.Id,
                Address = exchange.Response.Address,
                BlocksCount = exchange.Response.BlocksCount,
                Date = exchange.Response.Date,
                Type = exchange.Response.Type,
                RequestUUID = exchange.Response.RequestUUID,
                CashRegisterCode = exchange.Request.CashRegisterCode,
                IsProcessed = exchange.Response.IsProcessed,

                Request = null,
            };

            // The request is built with navigation off so that it does not build another response,
            // and then the two rows are linked to each other.
            if (includeNavigationProperties)
            {
                ReceiptRegistrationRequest t = ReceiptRegistrationRequest.Create(exchange, false);
                s.Request = t;
                t.Response = s;
            }

            return s;
        }

        internal static ReceiptResponse CreateEntry(ReceiptRegistrationResponse response, bool includeNavigationProperties)
        {
            if (response is null)
            {
                throw new ArgumentNullException(Messages.Strings.ResponseArgumentName());
            }
            ReceiptResponse s = new ReceiptResponse()
            {
                Id = response.Id,
                Address = response.Address,
                BlocksCount = response.BlocksCount,
                Date = response.Date,
                RequestUUID = response.RequestUUID,
                IsProcessed = response.IsProcessed,

                Request = null,
            };
            // If the row has no Request, the entry's Request stays null; otherwise the request
            // entry is created without navigation and joined to this entry both ways.
            if (includeNavigationProperties)
            {
                ReceiptRegistrationRequest t = response.Request;
                if (t != null)
                {
                    ReceiptRequestEntry u = ReceiptRegistrationRequest.CreateEntry(t, false);
                    s.Request = u;
                    u.Response = s;
                }
            }
            return s;
        }
    }
}
