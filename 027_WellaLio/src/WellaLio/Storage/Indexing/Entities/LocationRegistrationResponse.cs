/*
 * Maps a location registration response between the exchange record, this index row and the
 * LocationResponse storage entry, in the same way as the request class. Create reads the
 * exchange's response part, and CreateEntry reads this row. With navigation properties on, each
 * also builds the request side with navigation off and links the two objects both ways. The typed
 * Request property casts the base request to the location request type.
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
    internal sealed class LocationRegistrationResponse : RegistrationResponse
    {
        public LocationRegistrationResponse()
        {
            // The constructor marks the row as a location registration before Create overwrites
            // Type from the exchange response.
            Type = RegistrationType.Location;
        }

        public LocationRegistrationRequest Request
        {
            get
            {
                return (LocationRegistrationRequest)base.Request;
            }
            set
            {
                base.Request = value;
            }
        }

        internal LocationResponse ToLocationRegistrationResponseEntry(bool includeNavigationProperties = true)
        {
            return CreateEntry(this, includeNavigationProperties);
        }

        public override ResponseBase ToRegistrationResponseEntry(bool includeNavigationProperties = true)
        {
            return ToLocationRegistrationResponseEntry(includeNavigationProperties);
        }

        internal static LocationRegistrationResponse Create(LocationExchange exchange, bool includeNavigationProperties)
        {
            if (exchange is null)
            {
                throw new ArgumentNullException(Strings.ExchangeArgumentName());
            }
            // Create needs the exchange's response part, because every field below except the code
            // is read from it; when that part is null, it throws ArgumentException naming the
            // exchange argument.
            if (exchange.Response is null)
            {
                throw new ArgumentException(Strings.GetTableString2696(), Strings.ExchangeArgumentName());
            }
            // The cash register code is read from the exchange's request part, not from its
            // response part.
            LocationRegistrationResponse s = new LocationRegistrationResponse()
            {
                Id = exchange.Response.Id,
                Address = exchange.Response.Address,
                BlocksCount = exchange.Response.BlocksCount,
                Date = exchange.Response.Date,
                RequestUUID = exchange.Response.RequestUUID,
                Type = exchange.Response.Type,
                CashRegisterCode = exchange.Request.CashRegisterCode,
                IsProcessed = exchange.Response.IsProcessed,

                Request = null,
            };
            // The request is built whenever navigation is on, since exchange.Request has already
            // been read above. The request is built with false, so it does not build another
            // response, and nothing loops.
            if (includeNavigationProperties)
            {
                LocationRegistrationRequest t = LocationRegistrationRequest.Create(exchange, false);
                t.Response = s;
                s.Request = t;
            }
            return s;
        }

        internal static LocationResponse CreateEntry(LocationRegistrationResponse response, bool includeNavigationProperties)
        {
            if (response is null)
            {
                throw new ArgumentNullException(Strings.ResponseArgumentName());
            }
            LocationResponse s = new LocationResponse()
            {
                Id = response.Id,
                Address = response.Address,
                BlocksCount = response.BlocksCount,
                Date = response.Date,
                RequestUUID = response.RequestUUID,
                IsProcessed = response.IsProcessed,

                Request = null,
            };
            // A null Request leaves the entry's Request null; otherwise the request entry is built
            // without navigation and the two are linked both ways.
            if (includeNavigationProperties)
            {
                LocationRegistrationRequest t = response.Request;
                if (t != null)
                {
                    LocationRegistration u = LocationRegistrationRequest.CreateEntry(t, false);
                    s.Request = u;
                    u.Response = s;
                }
            }
            return s;
        }
    }
}
