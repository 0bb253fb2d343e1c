/*
 * Pairs a location registration with its response and exposes both with their specific types; the
 * getters cast the values stored in the base.
 */
using App.Printing.Storage;
using Commands;
using Replies;

namespace Exchange
{
    internal sealed class LocationExchange : ExchangeBase
    {
        public LocationExchange(LocationRegistration request, LocationResponse response) : base(request, response)
        { }

        public new LocationRegistration Request => (LocationRegistration)base.Request;

        public new LocationResponse Response => (LocationResponse)base.Response;
    }
}
