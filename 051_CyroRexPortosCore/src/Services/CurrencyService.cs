/*
 * Manages currencies addressed by label. The role for each write comes from a CurrencyDelta that
 * compares the incoming currency with the stored one of the same label, and AuthorizeCurrencyDelta
 * maps the delta's state to the create, update or delete role. When a currency is saved as
 * domestic while another label holds the domestic flag, the flag is cleared on that other currency
 * and both are written in one UpdateOrCreate call. Events and notifications then go out for both
 * currencies. Reads and counts need only authentication, and deleting the domestic currency is
 * refused.
 */
using CyroRex.Common.Extensions;
using CyroRex.Data.Querying;
using CyroRex.Data.Storage.Exceptions;
using CyroRex.Portos.Core.Events;
using CyroRex.Portos.Core.Extensions;
using CyroRex.Portos.Core.Helpers;
using CyroRex.Portos.Core.Interfaces;
using CyroRex.Portos.Core.Interfaces.Events;
using CyroRex.Portos.Core.Interfaces.Repositories;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Deltas;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.Portos.Core.Resources;
using CyroRex.Validation.Extensions;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;


namespace CyroRex.Portos.Core.Services;

public sealed class CurrencyService : NotificationServiceBase, ICurrencyService
{
    private readonly ICurrencyRepository currencies;


    public CurrencyService(IEventAggregator eventAggregator, INotificationService notificationService, ICurrencyRepository currencyRepository)
        : base(eventAggregator, notificationService)
    {
        currencies = currencyRepository ?? throw new ArgumentNullException(nameof(currencyRepository));
    }


    public IQueryable<Currency> GetAll(PortosPrincipal user)
    {
        if (user is null)
            throw new ArgumentNullException(nameof(user));

        user.RequireAuthentication();

        // Hands back the repository as a queryable; authentication is checked now, not when the
        // caller enumerates it.
        return currencies;
    }


    public Task<Currency[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
    {
        if (user is null)
            throw new ArgumentNullException(nameof(user));

        user.RequireAuthentication();

        return currencies.GetAll(cancellationToken);
    }


    public Task<IQueryResult<Currency>> GetAll(PortosPrincipal user, CurrencyQuery query, CancellationToken cancellationToken)
    {
        if (user is null)
            throw new ArgumentNullException(nameof(user));

        user.RequireAuthentication();

        return currencies.GetAll(query, cancellationToken);
    }


    public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
    {
        if (user is null)
            throw new ArgumentNullException(nameof(user));

        user.RequireAuthentication();

        return currencies.Count(cancellationToken);
    }


    public Task<long> Count(PortosPrincipal user, CurrencyQueryFilter filter, CancellationToken cancellationToken)
    {
        if (user is null)
            throw new ArgumentNullException(nameof(user));

        user.RequireAuthentication();

        return currencies.Count(filter, cancellationToken);
    }


    public Task<Currency> GetByLabel(PortosPrincipal user, string label, CancellationToken cancellationToken)
    {
        if (user is null)
            throw new ArgumentNullException(nameof(user));

        if (label.IsNullOrEmpty())
            throw new ArgumentException(ValidationMessages.NotEmpty, nameof(label));

        user.RequireAuthentication();

        return currencies.GetByLabel(label, cancellationToken);
    }


    public async Task<Currency> Create(PortosPrincipal user, Currency currency, CancellationToken cancellationToken)
    {
        if (user is null)
            throw new ArgumentNullException(nameof(user));

        if (currency is null)
            throw new ArgumentNullException(nameof(currency));

        // Validation runs before authorization here, so an invalid currency fails validation even
        // when the caller lacks the role.
        currency.ValidateAndThrow();

        // The role is taken from the delta rather than fixed to CurrencyCreate, because the label
        // may already be stored.
        var currencyDelta = await GetCurrencyDelta(currency, cancellationToken);

        AuthorizeCurrencyDelta(currencyDelta, user);

        if (currency.IsDomestic)
        {
            // Retrieving previous domestic currency to be able to reset the domestic state
            var previousDomesticCurrency = await currencies.GetDomestic(cancellationToken);

            // Checking if a different domestic currency is already set, so make the necessary updates
            if (previousDomesticCurrency is not null && previousDomesticCurrency.Label != currency.Label)
            {
                // The previous domestic currency is changed in memory and sent together with the
                // new one, so both records are written by a single repository call.
                previousDomesticCurrency.IsDomestic = false;
                // The requested currency is placed first, because First() below takes its saved
                // form from the returned array.
                var updatedCurrencies = new[] { currency, previousDomesticCurrency };

                try
                {
                    updatedCurrencies = await currencies.UpdateOrCreate(updatedCurrencies, cancellationToken);
                }
                catch (StorageException exception)
                {
                    // The broader StorageException is caught here because two records are written,
                    // and ValidationHelper converts the inner exceptions it carries.
                    throw ValidationHelper.ConvertInnerExceptions(exception);
                }

                currency = updatedCurrencies.First();

                // The action comes from the delta, so this path can report Updated even though the
                // caller asked to create.
                var changeAction = currencyDelta.GetResourceChangeAction();

                RaiseResourceChangedEvent(user, changeAction, currency);
                // The currency that lost the domestic flag is reported as a plain update.
                RaiseResourceUpdatedEvent(user, previousDomesticCurrency);

                await NotificationService.RaiseResourceChangedAsync(user, changeAction, currency, cancellationToken);
                await NotificationService.RaiseResourceUpdatedAsync(user, previousDomesticCurrency, cancellationToken);
                // Returning here skips the single-record Create below.
                return currency; 
            }
        }

        try
        {
            // Reached when the currency is not domestic, when no domestic currency is stored, or
            // when the stored domestic currency has the same label.
            currency = await currencies.Create(currency, cancellationToken);
        }
        catch (StorageDuplicateKeyException exception)
        {
            throw exception.ToValidationException();
        }

        RaiseResourceCreatedEvent(user, currency);
        await NotificationService.RaiseResourceCreatedAsync(user, currency, cancellationToken);

        return currency;
    }


    public async Task<Currency> UpdateOrCreate(PortosPrincipal user, Currency currency, CancellationToken cancellationToken)
    {
        if (user is null)
            throw new ArgumentNullException(nameof(user));

        if (currency is null)
            throw new ArgumentNullException(nameof(currency));

        currency.ValidateAndThrow();

        // Both values are settled before the delta is built, so the domestic lookup always comes
        // before authorization.
        bool isDomesticCurrencyChanging;
        Currency previousDomesticCurrency;

        if (currency.IsDomestic)
        {
            previousDomesticCurrency = await currencies.GetDomestic(cancellationToken);
            // For example, if "A" is stored as domestic and the incoming domestic currency is "B",
            // this is true; if the incoming one is "A", it is false and a plain update follows.
            isDomesticCurrencyChanging = previousDomesticCurrency is not null && previousDomesticCurrency.Label != currency.Label;
        }
        else
        {
            previousDomesticCurrency = null;
            isDomesticCurrencyChanging = false;
        }

        var currencyDelta = await GetCurrencyDelta(currency, cancellationToken);

        AuthorizeCurrencyDelta(currencyDelta, user);

        if (isDomesticCurrencyChanging)
        {
            previousDomesticCurrency.IsDomestic = false;
            var updatedCurrencies = new[] { currency, previousDomesticCurrency };

            try
            {
                updatedCurrencies = await currencies.UpdateOrCreate(updatedCurrencies, cancellationToken);
            }
            catch (StorageException exception)
            {
                throw ValidationHelper.ConvertInnerExceptions(exception);
            }

            // First() is the saved form of the requested currency, as it was placed first in the
            // array.
            currency = updatedCurrencies.First();
            var changeAction = currencyDelta.GetResourceChangeAction();

            RaiseResourceChangedEvent(user, changeAction, currency);
            RaiseResourceUpdatedEvent(user, previousDomesticCurrency);

            await NotificationService.RaiseResourceChangedAsync(user, changeAction, currency, cancellationToken);
            await NotificationService.RaiseResourceUpdatedAsync(user, previousDomesticCurrency, cancellationToken);
        }
        else
        {
            try
            {
                // A single record is written, so only duplicate-key errors are converted here.
                currency = await currencies.UpdateOrCreate(currency, cancellationToken);
            }
            catch (StorageDuplicateKeyException exception)
            {
                throw exception.ToValidationException();
            }

            var changeAction = currencyDelta.GetResourceChangeAction();

            RaiseResourceChangedEvent(user, changeAction, currency);
            await NotificationService.RaiseResourceChangedAsync(user, changeAction, currency, cancellationToken);
        }

        return currency;
    }


    /// <summary>
    /// The parameter named id is used as a label in both the lookup and the delete.
    /// </summary>
    public async Task<Currency> DeleteByLabel(PortosPrincipal user, string id, CancellationToken cancellationToken)
    {
        if (id.IsNullOrEmpty())
            throw new ArgumentException(ValidationMessages.NotEmpty, nameof(id));

        if (user is null)
            throw new ArgumentNullException(nameof(user));

        // The stored currency is read first so that the delete can be authorized against it,
        // including its domestic flag; if no currency has this label, null is returned with no
        // role check and no events.
        var currency = await currencies.GetByLabel(id, cancellationToken);

        if (currency is not null)
        {
            // The delta has no new instance and uses the stored currency as its original, and
            // AuthorizeCurrencyDelta classifies it from there.
            var currencyDelta = new CurrencyDelta(instance: null, originalInstance: currency);

            AuthorizeCurrencyDelta(currencyDelta, user);

            currency = await currencies.DeleteByLabel(id, cancellationToken);
            RaiseResourceDeletedEvent(user, currency);
            await NotificationService.RaiseResourceDeletedAsync(user, currency, cancellationToken);
        }

        return currency;
    }


    private async Task<CurrencyDelta> GetCurrencyDelta(Currency currency, CancellationToken cancellationToken)
    {
        if (currency is null)
            throw new ArgumentNullException(nameof(currency));

        // When no currency has this label, null is passed as the delta's original instance.
        var existingCurrency = await currencies.GetByLabel(currency.Label, cancellationToken);
        return new CurrencyDelta(currency, existingCurrency);
    }


    private static void AuthorizeCurrencyDelta(CurrencyDelta currencyDelta, PortosPrincipal user)
    {
        if (user is null)
            throw new ArgumentNullException(nameof(user));

        if (currencyDelta is null)
            throw new ArgumentNullException(nameof(currencyDelta));

        // The delta's states are checked in the order new, updated, deleted, and the first one
        // that holds sets the role; if none holds, an InvalidOperationException is thrown.
        Roles requiredRole;

        if (currencyDelta.IsNew)
            requiredRole = Roles.CurrencyCreate;
        else if (currencyDelta.IsUpdated)
            requiredRole = Roles.CurrencyUpdate;
        else if (currencyDelta.IsDeleted)
            requiredRole = Roles.CurrencyDelete;
        else
            throw new InvalidOperationException("Unknown delta state.");

        user.RequireRole(requiredRole);

        // This check follows the role check, so a caller without CurrencyDelete gets a role
        // failure before the domestic-currency refusal.
        if (currencyDelta.IsDeleted && currencyDelta.OriginalInstance.IsDomestic)
            throw new InvalidOperationException(Resources.Messages.UnableToDeleteDomesticCurrency);
    }
}
