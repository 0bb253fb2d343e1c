/*
 * Provides lookups over stored registrations: single finds, paged queries, location registrations
 * and receipt ids. Each registration lookup builds or accepts a query and sends it to
 * Repository.QueryRegistrationsAsync. The records that come back are converted either with
 * RegisterReceiptResult.Create, after a cast to ReceiptRegistrationRecordExchange, or with
 * ToRegisterResult. Single finds share one rule: no match gives null, one match gives the
 * converted record, and more than one throws. Receipt ids combine the current time from
 * DateTimeProvider with the cash register code before asking ReceiptNumberProvider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Services;

namespace WellaLio;

public sealed partial class Client : IDisposable
{
    public async Task<RegisterReceiptResult?> FindReceiptAsync(SingleReceiptRegistrationFilter filter, CancellationToken cancellationToken)
    {
        if (filter is null)
            throw new ArgumentNullException(nameof(filter));

        // Delegates to the private helper, which applies the zero/one/many rule, so null here
        // means no registration matched the filter.
        var received =
            await GetReceiptRecordExchangeAsync(filter, cancellationToken)
                .ConfigureAwait(false);

        return received is null ?
            null :
            RegisterReceiptResult.Create(received);
    }

    private async Task<ReceiptRegistrationRecordExchange?> GetReceiptRecordExchangeAsync(SingleReceiptRegistrationFilter filter, CancellationToken cancellationToken)
    {
        if (filter is null)
            throw new ArgumentNullException(nameof(filter));

        // The receipt-specific filter is turned into a general RegistrationFilter so the shared
        // repository query can be reused.
        var query = new RegistrationQuery(filter.ToRegistrationFilter());

        var result =
            await Repository.QueryRegistrationsAsync(query, cancellationToken)
                .ConfigureAwait(false);

        // Zero rows yield null and one row is cast to ReceiptRegistrationRecordExchange, which
        // throws InvalidCastException if the record is another kind. Two or more rows throw
        // InvalidOperationException, since a single-receipt filter must match at most one
        // registration.
        switch (result.Count)
        {
            case 0:
                return null;
            case 1:
                return (ReceiptRegistrationRecordExchange)result[0];
            default:
                throw new InvalidOperationException();
        }
    }

    public async Task<QueryResult<RegisterReceiptResult>> QueryAsync(ReceiptRegistrationQuery query, CancellationToken cancellationToken)
    {
        if (query is null)
            throw new ArgumentNullException(nameof(query));

        var result =
            await Repository.QueryRegistrationsAsync(query.ToRegistrationQuery(), cancellationToken)
                .ConfigureAwait(false);

        // Project maps each record while keeping the QueryResult wrapper, and every record must be
        // a ReceiptRegistrationRecordExchange or the cast throws.
        return result.Project(x => RegisterReceiptResult.Create((ReceiptRegistrationRecordExchange)x));
    }

    public async Task<RegisterResult?> FindRegistrationAsync(ORPCode cashRegisterCode, Identifier externalId, CancellationToken cancellationToken)
    {
        if (cashRegisterCode is null)
            throw new ArgumentNullException(nameof(cashRegisterCode));

        if (externalId is null)
            throw new ArgumentNullException(nameof(externalId));

        // The register code limits the search to one cash register, and the external id picks the
        // registration within it.
        var filter = new RegistrationFilter
        {
            CashRegisterCode = cashRegisterCode,
            ExternalId = externalId
        };

        return await GetRegisterResultAsync(filter, cancellationToken)
            .ConfigureAwait(false);
    }

    public async Task<RegisterResult?> FindRegistrationAsync(ORPCode cashRegisterCode, Guid id, CancellationToken cancellationToken)
    {
        if (cashRegisterCode is null)
            throw new ArgumentNullException(nameof(cashRegisterCode));

        // Same lookup as the external-id overload, keyed by Id instead; a Guid is a value type, so
        // it needs no null check.
        var filter = new RegistrationFilter
        {
            CashRegisterCode = cashRegisterCode,
            Id = id
        };

        return await GetRegisterResultAsync(filter, cancellationToken)
            .ConfigureAwait(false);
    }

    private async Task<RegisterResult?> GetRegisterResultAsync(RegistrationFilter filter, CancellationToken cancellationToken)
    {
        if (filter is null)
            throw new ArgumentNullException(nameof(filter));

        var query = new RegistrationQuery(filter);

        var result =
            await Repository.QueryRegistrationsAsync(query, cancellationToken)
                .ConfigureAwait(false);

        // Same zero/one/many rule as the receipt helper, but any record kind is accepted and
        // converted through ToRegisterResult.
        switch (result.Count)
        {
            case 0:
                return null;
            case 1:
                return result[0].ToRegisterResult();
            default:
                throw new InvalidOperationException();
        }
    }

    public async Task<QueryResult<RegisterResult>> QueryAsync(RegistrationQuery query, CancellationToken cancellationToken)
    {
        if (query is null)
            throw new ArgumentNullException(nameof(query));

        var result =
            await Repository.QueryRegistrationsAsync(query, cancellationToken)
                .ConfigureAwait(false);

        return result.Project(x => x.ToRegisterResult());
    }

    /// <summary>
    /// Returns the repository's registration cursor unchanged, with no filtering.
    /// </summary>
    private async Task<IReadOnlyList<IRegistrationRecordExchangePointer>> GetRecordExchangePointersAsync(CancellationToken cancellationToken)
    {
        var result =
            await Repository.GetRegistrationCursorAsync(cancellationToken)
                .ConfigureAwait(false);

        return result;
    }

    public async Task<IReadOnlyList<RegisterLocationResult>> GetLocationRegistrationsAsync(CancellationToken cancellationToken)
    {
        var registrations =
            await Repository.GetAllLocationRegistrationsAsync(cancellationToken)
                .ConfigureAwait(false);

        // Converts every location registration into a result and materialises the list, so an
        // empty store gives an empty list.
        var result = registrations.Select(RegisterLocationResult.Create).ToReadOnlyCollection();

        return result;
    }

    public async Task<ReceiptId> GetReceiptIdAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
    {
        if (cashRegisterCode is null)
            throw new ArgumentNullException(nameof(cashRegisterCode));

        // The time comes from DateTimeProvider instead of the system clock, so the selector sees
        // the provider's notion of now.
        var utcNow =
            await DateTimeProvider.GetNowAsync(cancellationToken)
                .ConfigureAwait(false);

        // Pairs the register code with that time, and ReceiptNumberProvider uses both to find the
        // receipt id.
        var selector = new ReceiptNumberSelector(cashRegisterCode, utcNow);

        var result =
            await ReceiptNumberProvider.FindReceiptIdAsync(selector, cancellationToken)
                .ConfigureAwait(false);

        return result;
    }
}
