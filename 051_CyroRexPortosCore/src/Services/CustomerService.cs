/*
 * Wraps the customer repository with the caller checks, change tracking and event raising that
 * every customer operation goes through. Read methods reject a null user, require the user to be
 * signed in and pass the call straight to the repository. Writes validate the customer and build a
 * CustomerDelta that compares it with a stored copy or a null original. The delta authorizes the
 * user, then the customer is saved, then the base class event is raised and the notification
 * service is awaited. A changed credit balance is also written to the log. UpdateOrCreate and
 * Delete by id hold a resource lock around the read and save, and notifications go out after the
 * lock is released.
 */
using CyroRex.Portos.Core.Events;
using CyroRex.Portos.Core.Extensions;
using CyroRex.Portos.Core.Interfaces;
using CyroRex.Portos.Core.Interfaces.Events;
using CyroRex.Portos.Core.Interfaces.Repositories;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Deltas;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.Common.Extensions;
using CyroRex.Data.Querying;
using CyroRex.Data.Storage.Exceptions;
using CyroRex.Portos.Core.Resources;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Core.Services
{
    /// <summary>
    /// The base class supplies the Raise*Event helpers and the NotificationService property, which
    /// are used after each successful write.
    /// </summary>
    public sealed class CustomerService : NotificationServiceBase, ICustomerService
    {
        /// <summary>
        /// Repository used for every read and write; the IQueryable overload of GetAll returns it
        /// directly, so it also serves as a query source.
        /// </summary>
        private readonly ICustomerRepository customers;
        /// <summary>
        /// Provides the per-customer locks taken around the read-compare-save in UpdateOrCreate and
        /// around Delete by id.
        /// </summary>
        private readonly IResourceLocker resourceLocker;
        private readonly ILogger logger;

        public CustomerService(
            ILoggerFactory loggerFactory,
            IEventAggregator eventAggregator,
            INotificationService notificationService,
            ICustomerRepository customers,
            IResourceLocker resourceLocker)
            : base(eventAggregator, notificationService)
        {
            // loggerFactory is only used here to build the logger, so it is checked by hand
            // instead of with the ?? throw pattern used for the stored fields.
            if (loggerFactory is null)
                throw new ArgumentNullException(nameof(loggerFactory));

            this.logger = loggerFactory.CreateLogger<CustomerService>();

            this.customers = customers ?? throw new ArgumentNullException(nameof(customers));
            this.resourceLocker = resourceLocker ?? throw new ArgumentNullException(nameof(resourceLocker));
        }

        /// <summary>
        /// Returns the repository as an unexecuted query after the sign-in check; filtering and
        /// execution happen later in the caller, so the check is made once, when the query is
        /// obtained.
        /// </summary>
        public IQueryable<Customer> GetAll(PortosPrincipal user)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return customers;
        }

        public Task<Customer[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return customers.GetAll(cancellationToken);
        }

        public Task<IQueryResult<Customer>> GetAll(PortosPrincipal user, CustomerQuery query, CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return customers.GetAll(query, cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return customers.Count(cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, CustomerQueryFilter filter, CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return customers.Count(filter, cancellationToken);
        }

        public Task<Customer> Get(PortosPrincipal user, string id, CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));
            // The id is checked before the sign-in check, so a bad id fails with ArgumentException
            // even for a user who is not signed in.
            if (id.IsNullOrEmpty())
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(id));

            user.RequireAuthentication();

            return customers.Get(id, cancellationToken);
        }

        public Task<Customer[]> GetAll(PortosPrincipal user, string[] ids, CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));
            // Every entry must be non-empty; an empty array passes this check and is forwarded to
            // the repository as is.
            if (ids.Any(id => id.IsNullOrEmpty()))
                throw new ArgumentException($"Collection contains invalid value.", nameof(ids));

            user.RequireAuthentication();

            return customers.Get(ids, cancellationToken);
        }

        public Task<Customer> GetByCardSerialNumber(PortosPrincipal user, string cardSerialNumber, CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return customers.GetByCardSerialNumber(cardSerialNumber, cancellationToken);
        }

        public Task<Customer> GetByCardExternalId(PortosPrincipal user, string cardExternalId, CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return customers.GetByCardExternalId(cardExternalId, cancellationToken);
        }

        public Task<Customer> GetByExternalId(PortosPrincipal user, string externalId, CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));
            if (string.IsNullOrEmpty(externalId))
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(externalId));

            user.RequireAuthentication();

            return customers.GetByExternalId(externalId, cancellationToken);
        }

        public Task<Customer> GetByMeta(PortosPrincipal user, string key, string value, CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));
            // Only the key must be non-empty; value is forwarded without any check.
            if (string.IsNullOrEmpty(key))
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(key));

            user.RequireAuthentication();

            return customers.GetByMeta(key, value, cancellationToken);
        }

        /// <summary>
        /// Creates a customer with a delta whose original is null instead of a copy read from the
        /// store, and without taking a resource lock.
        /// </summary>
        public async Task<Customer> Create(PortosPrincipal user, Customer customer, CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));
            if (customer is null)
                throw new ArgumentNullException(nameof(customer));

            // Validation runs before authorization and before any storage call, so an invalid
            // customer never reaches the repository.
            customer.ValidateAndThrow();

            var customerDelta = new CustomerDelta(customer, null);
            customerDelta.Authorize(user);

            try
            {
                // The saved instance replaces the argument, so events, notifications and the
                // return value carry what the repository stored.
                customer = await customers.UpdateOrCreate(customer, cancellationToken);
            }
            catch (StorageDuplicateKeyException e)
            {
                // A duplicate key from storage is rethrown as the exception ToValidationException
                // builds, so storage-level key clashes reach callers as validation failures.
                throw e.ToValidationException();
            }

            // The in-process event is raised synchronously first and then the notification service
            // is awaited; a failure in either happens after the customer is already stored.
            RaiseResourceCreatedEvent(user, customer);
            await NotificationService.RaiseResourceCreatedAsync(user, customer, cancellationToken);

            if (customerDelta.IsCreditChanged)
            {
                LogManualCreditChange(user.Identity, customerDelta);
            }

            return customer;
        }

        public async Task<Customer> UpdateOrCreate(PortosPrincipal user, Customer customer, CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));
            if (customer is null)
                throw new ArgumentNullException(nameof(customer));

            customer.ValidateAndThrow();

            CustomerDelta customerDelta;
            Customer result;

            // The lock spans reading the stored copy and saving, so other callers taking the same
            // lock cannot change the record between the read and the save. It is released before
            // events and notifications run, which keeps them out of the locked section.
            using (await resourceLocker.TryLockAsync(customer, Constants.ResourceLockWaitTimeout, cancellationToken))
            {
                // Reads the stored copy by Id, or none when Id is empty, to build the delta that
                // is used both for authorization and for picking the change action.
                customerDelta = await GetCustomerDeltaAsync(customer, cancellationToken);
                // Authorization is asked of the delta, so it runs after the stored copy is read
                // and before the save.
                customerDelta.Authorize(user);

                try
                {
                    result = await customers.UpdateOrCreate(customer, cancellationToken);
                }
                catch (StorageDuplicateKeyException e)
                {
                    throw e.ToValidationException();
                }
            }

            // The change action comes from the delta built before the save, not from the saved
            // result.
            var resourceChangeAction = customerDelta.GetResourceChangeAction();
            RaiseResourceChangedEvent(user, resourceChangeAction, result);
            await NotificationService.RaiseResourceChangedAsync(user, resourceChangeAction, result, cancellationToken);

            if (customerDelta.IsCreditChanged)
            {
                LogManualCreditChange(user.Identity, customerDelta);
            }

            // Returns the repository result, so values assigned on save reach the caller.
            return result;
        }

        /// <summary>
        /// Batch version: all customers are validated, locked, compared and authorized before a
        /// single repository call saves them together. Events and notifications then go out per
        /// customer in input order.
        /// </summary>
        public async Task<IReadOnlyList<Customer>> UpdateOrCreate(PortosPrincipal user, IReadOnlyList<Customer> customers, CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));
            if (customers is null)
                throw new ArgumentNullException(nameof(customers));

            // The whole list is validated up front, so one invalid customer stops the batch before
            // any lock, read or write.
            customers.ValidateAndThrow();

            var customerDeltas = new List<CustomerDelta>(customers.Count);
            IReadOnlyList<Customer> resultCustomers;

            // Locks every customer in the batch for the duration of the per-item reads and the
            // combined save.
            using (await resourceLocker.TryLockAllAsync(customers, Constants.ResourceLockWaitTimeout, cancellationToken))
            {
                foreach (var customer in customers)
                {
                    // Stored copies are read one at a time, each awaited before the next; a
                    // customer without an Id gets no read.
                    var customerDelta = await GetCustomerDeltaAsync(customer, cancellationToken).ConfigureAwait(false);
                    customerDelta.Authorize(user);

                    customerDeltas.Add(customerDelta);
                }

                try
                {
                    // this.customers names the repository field, because the parameter customers
                    // hides it; ToArray copies the list into the array form this repository
                    // overload takes.
                    resultCustomers = await this.customers.UpdateOrCreate(customers.ToArray(), cancellationToken).ConfigureAwait(false);
                }
                catch (StorageDuplicateKeyException e)
                {
                    throw e.ToValidationException();
                }
            }

            // Results are paired with deltas by index, so the repository must return the saved
            // customers in the same order and count as the input; for example, the delta at
            // position 2 is matched with resultCustomers[2].
            for (int i = 0; i < customerDeltas.Count; i++)
            {
                var customer = resultCustomers[i];
                var customerDelta = customerDeltas[i];

                // The notification request is built from the delta's action and the saved
                // customer, the same pair passed to the in-process event below.
                var notificationRequest = RaiseResourceChangedRequest.Create(
                    customerDelta.GetResourceChangeAction(),
                    customer);

                RaiseResourceChangedEvent(user, customerDelta.GetResourceChangeAction(), customer);

                if (customerDelta.IsCreditChanged)
                {
                    LogManualCreditChange(user.Identity, customerDelta);
                }

                // Notifications are awaited one after another, so a failure stops the remaining
                // notifications even though every customer in the batch is already stored.
                await NotificationService.RaiseResourceChangedAsync(user, notificationRequest, cancellationToken)
                    .ConfigureAwait(false);
            }

            // Returns the stored results, not the input list.
            return resultCustomers;
        }

        /// <summary>
        /// Deletes by id under the customer lock; when the repository returns null, no event is
        /// raised and null is returned.
        /// </summary>
        public async Task<Customer> Delete(PortosPrincipal user, string id, CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));
            if (id.IsNullOrEmpty())
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(id));

            // Deleting requires the CustomerDelete role, while reading only requires the user to be
            // signed in.
            user.RequireRole(Roles.CustomerDelete);

            Customer customer;
            // The lock is keyed by type and id, so no Customer instance is needed; it covers only
            // the repository delete.
            using (await resourceLocker.LockAsync<Customer>(id, Constants.ResourceLockWaitTimeout, cancellationToken))
            {
                customer = await customers.Delete(id, cancellationToken);
            }

            if (customer != null)
            {
                RaiseResourceDeletedEvent(user, customer);
                await NotificationService.RaiseResourceDeletedAsync(user, customer, cancellationToken);
            }

            return customer;
        }

        /// <summary>
        /// Same flow as Delete, but keyed by external id and without taking a resource lock.
        /// </summary>
        public async Task<Customer> DeleteByExternalId(PortosPrincipal user, string externalId, CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));
            if (string.IsNullOrEmpty(externalId))
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(externalId));

            user.RequireRole(Roles.CustomerDelete);

            var customer = await customers.DeleteByExternalId(externalId, cancellationToken);
            if (customer != null)
            {
                RaiseResourceDeletedEvent(user, customer);
                await NotificationService.RaiseResourceDeletedAsync(user, customer, cancellationToken);
            }

            return customer;
        }

        /// <summary>
        /// Builds the delta from the incoming customer and the copy fetched by Id. An empty Id
        /// skips the read and leaves the original null, which is the shape of a customer that has
        /// not been stored yet.
        /// </summary>
        private async Task<CustomerDelta> GetCustomerDeltaAsync(Customer customer, CancellationToken cancellationToken)
        {
            if (customer is null)
                throw new ArgumentNullException(nameof(customer));

            Customer originalCustomer = null;
            if (!string.IsNullOrEmpty(customer.Id))
            {
                originalCustomer = await customers.Get(customer.Id, cancellationToken);
            }

            return new CustomerDelta(customer, originalCustomer);
        }

        /// <summary>
        /// Writes an information log entry naming the user, the customer id, the old and new
        /// credit, and the device. It returns early when the credit is unchanged.
        /// </summary>
        private void LogManualCreditChange(PortosIdentity user, CustomerDelta customerDelta)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));
            if (customerDelta is null)
                throw new ArgumentNullException(nameof(customerDelta));

            if (!customerDelta.IsCreditChanged)
                return;

            // Takes the id from the incoming instance and falls back to the original when the
            // instance is null.
            var customer = customerDelta.Instance ?? customerDelta.OriginalInstance;
            // The null-conditional reads print an empty value for a missing side; for a new
            // customer with credit 50 the text reads from '' to '50'.
            var message = $"User '{user.UserName}' manually changed credit balance of customer with card ID '{customer.Id}', " +
                $"from '{customerDelta.OriginalInstance?.Credit}' to '{customerDelta.Instance?.Credit}', from device '{user.DeviceName}'.";

            logger.LogInformation(message);
        }
    }
}
