/*
 * Gives validation rules pointer objects over registration records that are already in memory:
 * each pointer pairs a record with its context and returns that record from FetchAsync without any
 * I/O.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using WellaLio;
using WellaLio.Core.Data;

namespace App.ValidationRules
{

    internal class RegistrationRequestRecordPointer : IRegistrationRequestRecordPointer
    {
        private readonly RegistrationRequestRecord record;

        private readonly IRegistrationRequestRecordPointerContext context;


        public RegistrationRequestRecordPointer(RegistrationRequestRecord record)
        {
            this.record = record ?? throw new ArgumentNullException(Messages.Strings.nS());
            // Built once from the same record, so Context and FetchAsync describe the same
            // request; an unsupported record kind makes the constructor throw.
            context = RegistrationRequestRecordPointerContext.FromRecord(record);
        }

        public IRegistrationRequestRecordPointerContext Context
        {
            get
            {
                return context;
            }
        }

        /// <summary>
        /// Returns an already-completed task, so the cancellation token has no effect.
        /// </summary>
        public Task<RegistrationRequestRecord> FetchAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult(this.record);
        }

    }

    internal class RegistrationResponseRecordPointer : IRegistrationResponseRecordPointer
    {
        private readonly RegistrationRecordExchange exchange;

        private readonly IRegistrationResponseRecordPointerContext? context;


        public RegistrationResponseRecordPointer(RegistrationRecordExchange exchange)
        {
            this.exchange = exchange ?? throw new ArgumentNullException(Messages.Strings.Rv());
            // Null when the exchange has no response record yet; an unsupported exchange kind
            // still throws here.
            context = RegistrationResponseRecordPointerContext.FromExchange(exchange);
        }

        public IRegistrationResponseRecordPointerContext Context
        {
            get
            {
                // When the exchange had no response at construction, the context is built from the
                // exchange at call time; it throws if the response is still missing.
                return context
                    ?? RegistrationResponseRecordPointerContext.FromExchange(exchange)
                    ?? throw new InvalidOperationException("The exchange has no response record.");
            }
        }

        /// <summary>
        /// Reads ResponseRecord at call time, so the result is null for an exchange without a
        /// response.
        /// </summary>
        public Task<RegistrationResponseRecord?> FetchAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult(this.exchange.ResponseRecord);
        }

    }

}
