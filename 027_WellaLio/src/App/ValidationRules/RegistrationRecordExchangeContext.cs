/*
 * Wraps a registration exchange as a read-only pair of pointer contexts: the request context is
 * always built, and the response context only when the exchange already holds a response record,
 * otherwise it stays null.
 */
using System;

using WellaLio;
using WellaLio.Core.Data;

namespace App.ValidationRules
{

    internal class RegistrationRecordExchangeContext : IRegistrationRecordExchangeContext
    {

        private readonly IRegistrationRequestRecordPointerContext request;

        private readonly IRegistrationResponseRecordPointerContext? response;

        public RegistrationRecordExchangeContext(RegistrationRecordExchange exchange)
        {
            if (exchange == null)
            {
                throw new ArgumentNullException(Messages.Strings.Rv());
            }

            // FromRecord throws ArgumentOutOfRangeException for a request record that is neither
            // the receipt nor the location kind, so construction fails for such exchanges.
            this.request = RegistrationRequestRecordPointerContext.FromRecord(exchange.RequestRecord);
            response = exchange.ResponseRecord != null ? RegistrationResponseRecordPointerContext.FromExchange(exchange) : null;
        }

        public IRegistrationRequestRecordPointerContext Request
        {
            get
            {
                return this.request;
            }
        }

        public IRegistrationResponseRecordPointerContext? Response
        {
            get
            {
                return response;
            }
        }

    }

}
