/*
 * Wraps the currency repository with authentication, role checks, validation and change
 * notifications. Read methods check that the principal is authenticated and pass the call straight
 * to the repository. Write methods validate the currency and build a CurrencyDelta from the stored
 * record with the same label. The delta decides which role is required; the change is then
 * persisted and announced both as an in-process event and as an async notification under the
 * resource name "currencies". When a currency marked domestic is written while a different label
 * is domestic, the old record is demoted and both are saved in one repository call. Deletion looks
 * the record up first and refuses to remove the domestic currency.
 */
using FluentValidation;
using CyroRex.Common.Extensions;
using CyroRex.Data.Exceptions;
using CyroRex.Data.Querying;
using CyroRex.Data.Storage.Exceptions;
using CyroRex.mPOS.Core.Events;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Helpers;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Interfaces.Events;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Deltas;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.Validation.Extensions;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Services
{
    /// <summary>
    /// Methods in this class do NOT commit any changes to the database. Caller must call <see cref="IUnitOfWork.Commit"/> manually where necessary.
    /// </summary>
    public sealed class CurrencyService : NotificationServiceBase, ICurrencyService
    {
        /// <summary>
        /// Every method reads and writes through this repository. GetAll(user) returns the
        /// repository itself as the query, so it must also be usable as an
        /// IQueryable&lt;Currency&gt;.
        /// </summary>
        private readonly ICurrencyRepository currencies;

        #region Constructors & Destructors

        public CurrencyService(IEventAggregator eventAggregator, INotificationService notificationService, ICurrencyRepository currencyRepository) : base(eventAggregator, notificationService)
        {
            // A missing repository fails here at construction rather than on the first call.
            currencies = currencyRepository ?? throw new ArgumentNullException(nameof(currencyRepository));
        }
        #endregion 

        #region Methods
        /// <summary>
        /// Returns the queryable of <see cref="Currency"/> objects.
        /// </summary>
        /// <returns>Queryable of <see cref="Currency"/> objects.</returns>
        /// <exception cref="ArgumentNullException">user</exception>
        public IQueryable<Currency> GetAll(PortosPrincipal user)
        {
            if (user == null) { throw new ArgumentNullException(nameof(user)); }

            // Reads only require an authenticated principal; no role is checked, unlike the write
            // paths, which go through AuthorizeCurrencyDelta.
            user.RequireAuthentication();

            // Callers compose their own filtering and paging on this query; nothing is fetched
            // here.
            return currencies;
        }

        /// <summary>
        /// Returns the array of <see cref="Currency"/> objects.
        /// </summary>
        /// <returns>Array of <see cref="Currency"/> objects.</returns>
        /// <exception cref="ArgumentNullException">user</exception>
        public Task<Currency[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null) { throw new ArgumentNullException(nameof(user)); }

            user.RequireAuthentication();

            return currencies.GetAll(cancellationToken);
        }

        /// <summary>
        /// Returns the array of <see cref="Currency"/> objects.
        /// </summary>
        /// <returns>Array of <see cref="Currency"/> objects.</returns>
        /// <exception cref="ArgumentNullException">user</exception>
        public Task<IQueryResult<Currency>> GetAll(PortosPrincipal user, CurrencyQuery query, CancellationToken cancellationToken)
        {
            if (user == null) { throw new ArgumentNullException(nameof(user)); }

            user.RequireAuthentication();

            // The query is passed through unchecked, so a null query is left to the repository to
            // handle.
            return currencies.GetAll(query, cancellationToken);
        }

        /// <summary>
        /// Returns the total number of <see cref="Currency"/> objects.
        /// </summary>
        /// <returns>Total number of <see cref="Currency"/> objects.</returns>
        /// <exception cref="ArgumentNullException">user</exception>
        public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null) { throw new ArgumentNullException(nameof(user)); }

            user.RequireAuthentication();

            return currencies.Count(cancellationToken);
        }

        /// <summary>
        /// Returns the total number of <see cref="Currency"/> objects matching the filter.
        /// </summary>
        /// <returns>Total number of <see cref="Currency"/> objects matching the filter.</returns>
        /// <exception cref="ArgumentNullException">user</exception>
        public Task<long> Count(PortosPrincipal user, CurrencyQueryFilter filter, CancellationToken cancellationToken)
        {
            if (user == null) { throw new ArgumentNullException(nameof(user)); }

            user.RequireAuthentication();

            return currencies.Count(filter, cancellationToken);
        }

        /// <summary>
        /// Returns <see cref="Currency"/> with specified label.
        /// </summary>
        /// <returns><see cref="Currency"/> with specified label.</returns>
        /// <exception cref="ArgumentNullException">user</exception>
        /// <exception cref="ArgumentException">label</exception>
        public Task<Currency> GetByLabel(PortosPrincipal user, string label, CancellationToken cancellationToken)
        {
            if (user == null) { throw new ArgumentNullException(nameof(user)); }
            // The label check comes before the authentication check, so an empty label raises
            // ArgumentException even for an unauthenticated principal.
            if (label.IsNullOrEmpty()) { throw new ArgumentException(Resources.ValidationMessages.NotEmpty, nameof(label)); }

            user.RequireAuthentication();

            // A null result means no currency has this label; DeleteByLabel and GetCurrencyDelta
            // rely on that to tell missing records from existing ones.
            return currencies.GetByLabel(label, cancellationToken);
        }

        /// <summary>
        /// Creates <see cref="Currency"/> in database.
        /// </summary>
        /// <returns>Created <see cref="Currency"/>.</returns>
        /// <exception cref="ArgumentNullException">user</exception>
        /// <exception cref="ArgumentNullException">currency</exception>
        public async Task<Currency> Create(PortosPrincipal user, Currency currency, CancellationToken cancellationToken)
        {
            if (user == null) { throw new ArgumentNullException(nameof(user)); }
            if (currency == null) { throw new ArgumentNullException(nameof(currency)); }

            // Validation runs before any repository access, so invalid input never triggers the
            // lookups below.
            currency.ValidateAndThrow();

            // The delta pairs the incoming currency with the stored one of the same label; which
            // of these exists decides the role that AuthorizeCurrencyDelta demands.
            var currencyDelta = await GetCurrencyDelta(currency, cancellationToken).ConfigureAwait(false);

            AuthorizeCurrencyDelta(currencyDelta, user);

            // The current domestic currency is fetched only when the incoming one claims to be
            // domestic; otherwise there is nothing to demote.
            var previousDomesticCurrency = currency.IsDomestic ? await currencies.GetDomestic(cancellationToken).ConfigureAwait(false) : null;
            // The same label means the same record, so nothing moves. For example, with "EUR"
            // domestic, a domestic "USD" sets this to true, while a domestic "EUR" leaves it
            // false.
            var isDomesticCurrencyChanging = previousDomesticCurrency != null && previousDomesticCurrency.Label != currency.Label;

            if (isDomesticCurrencyChanging)
            {
                // The flag is cleared on the fetched object before saving, so the demotion is
                // written in the same repository call as the new currency.
                previousDomesticCurrency.IsDomestic = false;

                // The new currency is placed first so that First() below picks it out of the saved
                // results.
                var updatedCurrencies = new[] { currency, previousDomesticCurrency };
                try
                {
                    // Only this two-record write translates StorageException through
                    // ValidationHelper; the single-record path below catches duplicate keys alone.
                    updatedCurrencies = await currencies.UpdateOrCreate(updatedCurrencies, cancellationToken).ConfigureAwait(false);
                }
                catch (StorageException exception)
                {
                    throw ValidationHelper.ConvertInnerExceptions(exception);
                }
                catch (DuplicateKeyException exception)
                {
                    throw exception.ToValidationException();
                }

                // First() yields the saved new currency only if the repository returns items in
                // the order they were given.
                currency = updatedCurrencies.First();

                // The action comes from the delta captured before the write, so it reflects the
                // state the currency had before this call.
                var currencyAction = currencyDelta.GetResourceChangeAction();

                // Raise generalized resource changed event.
                RaiseResourceChangedEvent(user, currencyAction, currency);

                // Raise specialized resource updated event, when new currency becomes domestic.                
                RaiseResourceUpdatedEvent(user, previousDomesticCurrency);

                // Raise generalized resource changed event.
                await NotificationService.RaiseResourceChangedAsync(user, "currencies", currencyAction, currency, cancellationToken).ConfigureAwait(false);

                // Raise specialized resource updated event, when new currency becomes domestic.                
                await NotificationService.RaiseResourceUpdatedAsync(user, "currencies", previousDomesticCurrency, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                try
                {
                    // This path is taken for a non-domestic currency, for a domestic one whose
                    // label is already domestic, and when no domestic currency exists yet.
                    currency = await currencies.Create(currency, cancellationToken).ConfigureAwait(false);
                }
                catch (DuplicateKeyException exception)
                {
                    throw exception.ToValidationException();
                }

                // Raise specialized resource created event.                
                RaiseResourceCreatedEvent(user, currency);

                // Raise generalized resource changed event.
                await NotificationService.RaiseResourceCreatedAsync(user, "currencies", currency, cancellationToken).ConfigureAwait(false);
            }

            // The repository's returned instance is handed back, not the argument.
            return currency;
        }

        /// <summary>
        /// Updates specified <see cref="Currency"/> in database. If <see cref="Currency"/> does not already exist, creates a new one.
        /// </summary>
        /// <returns>Inserted <see cref="Currency"/>.</returns>
        /// <exception cref="ArgumentNullException">user</exception>
        /// <exception cref="ArgumentNullException">currency</exception>
        public async Task<Currency> UpdateOrCreate(PortosPrincipal user, Currency currency, CancellationToken cancellationToken)
        {
            if (user == null) { throw new ArgumentNullException(nameof(user)); }
            if (currency == null) { throw new ArgumentNullException(nameof(currency)); }

            currency.ValidateAndThrow();

            // These stay false and null unless the incoming currency is domestic, which sends the
            // write down the single-record branch.
            var isDomesticCurrencyChanging = false;
            Currency previousDomesticCurrency = null;
            if (currency.IsDomestic)
            {
                previousDomesticCurrency = await currencies.GetDomestic(cancellationToken).ConfigureAwait(false);
                isDomesticCurrencyChanging = previousDomesticCurrency != null && previousDomesticCurrency.Label != currency.Label;
            }

            // The delta is built after the domestic lookup but before any write, so authorization
            // always sees the stored state.
            var currencyDelta = await GetCurrencyDelta(currency, cancellationToken).ConfigureAwait(false);

            // Authorization happens before any record is changed, including the demotion of the
            // previous domestic currency.
            AuthorizeCurrencyDelta(currencyDelta, user);

            // The steps match Create's domestic branch, except that a currency whose label already
            // exists is updated here instead of being created.
            if (isDomesticCurrencyChanging)
            {
                previousDomesticCurrency.IsDomestic = false;

                var updatedCurrencies = new[] { currency, previousDomesticCurrency };
                try
                {
                    updatedCurrencies = await currencies.UpdateOrCreate(updatedCurrencies, cancellationToken).ConfigureAwait(false);
                }
                catch (StorageException exception)
                {
                    throw ValidationHelper.ConvertInnerExceptions(exception);
                }
                catch (DuplicateKeyException exception)
                {
                    throw exception.ToValidationException();
                }

                currency = updatedCurrencies.First();

                var currencyAction = currencyDelta.GetResourceChangeAction();

                // Raise generalized resource changed event.
                RaiseResourceChangedEvent(user, currencyAction, currency);

                // Raise specialized resource updated event, when new currency becomes domestic.                
                RaiseResourceUpdatedEvent(user, previousDomesticCurrency);

                // Raise generalized resource changed event.
                await NotificationService.RaiseResourceChangedAsync(user, "currencies", currencyAction, currency, cancellationToken).ConfigureAwait(false);

                // Raise specialized resource updated event, when new currency becomes domestic.                
                await NotificationService.RaiseResourceUpdatedAsync(user, "currencies", previousDomesticCurrency, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                try
                {
                    // A single upsert is used without a domestic change; a StorageException is not
                    // translated on this path.
                    currency = await currencies.UpdateOrCreate(currency, cancellationToken).ConfigureAwait(false);
                }
                catch (CyroRex.Data.Exceptions.DuplicateKeyException exception)
                {
                    throw exception.ToValidationException();
                }

                // The action follows the delta state, so the same method can report either a
                // creation or an update.
                var currencyAction = currencyDelta.GetResourceChangeAction();

                // Raise generalized resource changed event.
                RaiseResourceChangedEvent(user, currencyAction, currency);

                // Raise generalized resource changed event.
                await NotificationService.RaiseResourceChangedAsync(user, "currencies", currencyAction, currency, cancellationToken).ConfigureAwait(false);
            }

            return currency;
        }

        /// <summary>
        /// Deletes <see cref="Currency"/> with specified label in the database.
        /// </summary>
        /// <returns>Deleted <see cref="Currency"/>.</returns>
        /// <exception cref="ArgumentNullException">user</exception>
        /// <exception cref="ArgumentException">id</exception>
        public async Task<Currency> DeleteByLabel(PortosPrincipal user, string id, CancellationToken cancellationToken)
        {
            // Here the label is checked before the user, the reverse of the other methods, so an
            // empty label is reported first.
            if (id.IsNullOrEmpty()) { throw new ArgumentException(Resources.ValidationMessages.NotEmpty, nameof(id)); }
            if (user == null) { throw new ArgumentNullException(nameof(user)); }

            // The record is read before deleting so it can be authorized against its stored state
            // and checked for the domestic flag.
            var currency = await currencies.GetByLabel(id, cancellationToken).ConfigureAwait(false);
            if (currency != null)
            {
                // A null instance with the stored currency as the original describes a deletion,
                // which AuthorizeCurrencyDelta maps to the CurrencyDelete role.
                var currencyDelta = new CurrencyDelta(instance: null, originalInstance: currency);

                AuthorizeCurrencyDelta(currencyDelta, user);

                // The instance returned by the repository replaces the looked-up one and is the
                // one carried by both events.
                currency = await currencies.DeleteByLabel(id, cancellationToken).ConfigureAwait(false);

                RaiseResourceDeletedEvent(user, currency);
                await NotificationService.RaiseResourceDeletedAsync(user, "currencies", currency, cancellationToken).ConfigureAwait(false);
            }
            // If no currency had this label, null is returned with no authorization, no delete
            // call and no events.
            return currency;
        }

        /// <summary>
        /// Shared by Create and UpdateOrCreate; the lookup is by label, so the label acts as the
        /// record's identity.
        /// </summary>
        private async Task<CurrencyDelta> GetCurrencyDelta(Currency currency, CancellationToken cancellationToken)
        {
            if (currency == null)
            {
                throw new ArgumentNullException(nameof(currency));
            }

            // A null result leaves the delta without an original instance, which marks the
            // currency as new.
            var originalCurrency = await currencies.GetByLabel(currency.Label, cancellationToken).ConfigureAwait(false);

            return new CurrencyDelta(currency, originalCurrency);
        }

        private static void AuthorizeCurrencyDelta(CurrencyDelta currencyDelta, PortosPrincipal user)
        {
            if (user == null) { throw new ArgumentNullException(nameof(user)); }
            if (currencyDelta == null) { throw new ArgumentNullException(nameof(currencyDelta)); }

            Roles requiredRole;
            // The states are tested in order and the first true one decides the role; a delta in
            // none of them raises InvalidOperationException before any role check.
            if (currencyDelta.IsNew)
            {
                requiredRole = Roles.CurrencyCreate;
            }
            else if (currencyDelta.IsUpdated)
            {
                requiredRole = Roles.CurrencyUpdate;
            }
            else if (currencyDelta.IsDeleted)
            {
                requiredRole = Roles.CurrencyDelete;
            }
            else
            {
                throw new InvalidOperationException("Unknown delta state.");
            }

            // The role check runs before the domestic rule, so a principal without CurrencyDelete
            // gets a role failure even when the target is domestic.
            user.RequireRole(requiredRole);

            // OriginalInstance is the stored currency. To remove a domestic currency, another one
            // must first be made domestic through Create or UpdateOrCreate, which clears this
            // flag.
            if (currencyDelta.IsDeleted && currencyDelta.OriginalInstance.IsDomestic)
            {
                throw new InvalidOperationException(Resources.Messages.UnableToDeleteDomesticCurrency);
            }
        }
        #endregion
    }
}
