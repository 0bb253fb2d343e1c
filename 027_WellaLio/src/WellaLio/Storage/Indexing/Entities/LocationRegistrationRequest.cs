/*
 * Maps a location registration request between the exchange record, this index row and the
 * LocationRegistration storage entry. Create builds the row from a LocationExchange, and
 * CreateEntry builds the storage entry from the row. Either one can also build the paired response
 * through the response class and link the two sides. The nested call always passes false for
 * navigation properties, so the response side does not build the request again and the recursion
 * stops after one level. The typed Response property lets callers use the location response
 * without a cast.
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

namespace WellaLio.Storage.Indexing.Entities
{
    internal sealed class LocationRegistrationRequest : RegistrationRequest
    {
        public LocationRegistrationRequest()
        {
            // The constructor marks the row as a location registration; Create later overwrites
            // Type with the value from the exchange request.
            Type = RegistrationType.Location;
        }

        public LocationRegistrationResponse Response
        {
            get
            {
                // Casts the base response; if it holds a different response subtype, this throws
                // InvalidCastException.
                return (LocationRegistrationResponse)base.Response;
            }
            set
            {
                base.Response = value;
            }
        }

        internal LocationRegistration ToLocationRegistrationRequestEntry(bool includeNavigationProperties = true)
        {
            return CreateEntry(this, includeNavigationProperties);
        }

        public override RegistrationBase ToRegistrationRequestEntry(bool includeNavigationProperties = true)
        {
            return ToLocationRegistrationRequestEntry(includeNavigationProperties);
        }

        internal static LocationRegistrationRequest Create(LocationExchange exchange, bool includeNavigationProperties)
        {
            if (exchange is null)
            {
                throw new ArgumentNullException(Strings.ExchangeArgumentName());
            }
            // Response starts as null and is set below only when navigation properties are
            // requested and the exchange has a response.
            LocationRegistrationRequest s = new LocationRegistrationRequest()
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

                Response = null,
            };
            // IsProcessed comes from the response even without navigation. SetIsProcessed stores
            // false as null, so a request whose response is unprocessed ends up with IsProcessed
            // null, the same as a request with no response.
            if (exchange.Response != null)
            {
                s.SetIsProcessed(exchange.Response.IsProcessed);
            }
            if (includeNavigationProperties)
            {
                if (exchange.Response != null)
                {
                    LocationRegistrationResponse t = LocationRegistrationResponse.Create(exchange, false);
                    t.Request = s;
                    s.Response = t;
                }
            }
            return s;
        }

        internal static LocationRegistration CreateEntry(LocationRegistrationRequest request, bool includeNavigationProperties)
        {
            if (request is null)
            {
                throw new ArgumentNullException(Strings.RequestArgumentName());
            }
            LocationRegistration s = new LocationRegistration()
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
                Response = null,
            };
            // When requested, the row's response is converted without its own navigation, and then
            // the two objects point at each other; a null Response leaves the entry's Response
            // null.
            if (includeNavigationProperties)
            {
                LocationRegistrationResponse t = request.Response;
                if (t != null)
                {
                    LocationResponse u = LocationRegistrationResponse.CreateEntry(t, false);
                    u.Request = s;
                    s.Response = u;
                }
            }
            return s;
        }
    }
}
