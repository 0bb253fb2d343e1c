/*
 * Loads a stored registration exchange, made of a request record and an optional response record,
 * and turns it into a typed exchange object. The constructor builds one pointer per record, and
 * both share the same lock provider. ExchangeAsync takes the given lock once and reads both
 * records inside it. The context's registration type then picks the receipt or location exchange,
 * and any other type throws.
 */
using DeviceDiscovery;
using Messages;
using WellaLio;
using System;
using System.Threading;
using System.Threading.Tasks;
using VatRates;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;

namespace App.ValidationRules
{
    internal sealed class RegistrationRecordExchangePointer : IRegistrationRecordExchangePointer,
                              IDataPointer<IRegistrationRecordExchangeContext, RegistrationRecordExchange>,
                              IDataPointer<RegistrationRecordExchange>
    {
        readonly LockProvider lockProvider;

        readonly RegistrationRecordExchangeContext context;
        readonly RegistrationRequestRecordPointer request;
        readonly RegistrationResponseRecordPointer response;

        public RegistrationRecordExchangePointer(RegistrationRecordExchangeContext s, LockProvider u)
        {
            context = s ?? throw new ArgumentNullException(Strings.Hg());
            lockProvider = u ?? throw new ArgumentNullException(Strings.VQ());
            request = new RegistrationRequestRecordPointer(s .Request, u);
            // A response pointer exists only when the context has a response. Otherwise Response
            // stays null and ExchangeAsync passes a null response record to the exchange
            // constructor.
            response = s .Response != null ? new RegistrationResponseRecordPointer(s .Response, u) : null;
        }

        /// <summary>
        /// The type is read from the context on every access, so it follows whatever the context
        /// currently reports.
        /// </summary>
        RegistrationType Type => Context .Type;

        public RegistrationRecordExchangeContext Context => context;
        internal RegistrationRequestRecordPointer Request => request;
        internal RegistrationResponseRecordPointer Response => response;

        IRegistrationRequestRecordPointer IRegistrationRecordExchangePointer .Request => Request;
        IRegistrationResponseRecordPointer IRegistrationRecordExchangePointer .Response => Response;

        IRegistrationRecordExchangeContext IDataPointer<IRegistrationRecordExchangeContext, RegistrationRecordExchange>.Context => Context;

        /// <summary>
        /// Uses the lock provider given at construction. Callers who already coordinate locking can
        /// call ExchangeAsync with a provider of their own.
        /// </summary>
        public Task<RegistrationRecordExchange> FetchAsync(CancellationToken cancellationToken)
        {
            return ExchangeAsync(lockProvider, cancellationToken);
        }

        public async Task<RegistrationRecordExchange> ExchangeAsync(LockProvider exchangeSource, CancellationToken cancellationToken)
        {
            RegistrationRequestRecord requestRecord;
            RegistrationResponseRecord responseRecord;

            // The lock is released once both records are read, so building the exchange below
            // happens outside it.
            using (await exchangeSource .AcquireAsync(cancellationToken) .ConfigureAwait(false))
            {
                // The inner fetches get ImmediateLockProvider instead of the outer provider. This
                // keeps both reads under the one lock already held rather than each taking it
                // separately.
                requestRecord = await Request .FetchRecordAsync(ImmediateLockProvider .Instance, cancellationToken)
                                              .ConfigureAwait(false);
                responseRecord = Response != null
                    ? await Response .FetchRecordAsync(ImmediateLockProvider .Instance, cancellationToken)
                                     .ConfigureAwait(false)
                    : null;
            }

            if (Type == RegistrationType .Receipt)
            {
                // The casts assume the records match the type: a receipt context must hold receipt
                // records. A null response record casts to null without error.
                return new ReceiptRegistrationRecordExchange((ReceiptRegistrationRequestRecord)requestRecord,
                                                             (ReceiptRegistrationResponseRecord)responseRecord);
            }

            if (Type == RegistrationType .Location)
            {
                return new LocationRegistrationRecordExchange((LocationRegistrationRequestRecord)requestRecord,
                                                              (LocationRegistrationResponseRecord)responseRecord);
            }

            throw new InvalidOperationException(Strings.OB());
        }
    }
}
