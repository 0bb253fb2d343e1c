using Microsoft.Extensions.Logging;
using CyroRex.Common.Extensions;
using CyroRex.Data.Exceptions;
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Events;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Interfaces.Events;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Deltas;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.mPOS.Core.Resources;
using CyroRex.Validation;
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
    public sealed class CustomerService : NotificationServiceBase, ICustomerService
    {
        #region Fields
        private readonly ICustomerRepository customers;
        private readonly IResourceLocker resourceLocker;
        private readonly ILogger logger;
        #endregion 

        #region Constructors & Destructors

        public CustomerService(ILoggerFactory loggerFactory, IEventAggregator eventAggregator, INotificationService notificationService, ICustomerRepository customers, IResourceLocker resourceLocker) : base(eventAggregator, notificationService)
        {
            if (loggerFactory == null) { throw new ArgumentNullException(nameof(loggerFactory)); }

            logger = loggerFactory.CreateLogger<CustomerService>();
            this.customers = customers ?? throw new ArgumentNullException(nameof(customers));
            this.resourceLocker = resourceLocker ?? throw new ArgumentNullException(nameof(resourceLocker));
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns the queryable of <see cref="Customer"/> objects.
        /// </summary>
        /// <returns>Queryable of <see cref="Customer"/> objects.</returns>
        /// <exception cref="ArgumentNullException">user</exception>
        public IQueryable<Customer> GetAll(PortosPrincipal user)
        {
            if (user == null) { throw new ArgumentNullException(nameof(user)); }

            user.RequireAuthentication();

            return customers;
        }

        /// <summary>
        /// Returns the array of <see cref="Customer"/> objects.
        /// </summary>
        /// <returns>Array of <see cref="Customer"/> objects.</returns>
        /// <exception cref="ArgumentNullException">user</exception>
        public Task<Customer[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null) { throw new ArgumentNullException(nameof(user)); }

            user.RequireAuthentication();

            return customers.GetAll(cancellationToken);
        }

        /// <summary>
        /// Returns the array of <see cref="Customer"/> objects.
        /// </summary>
        /// <returns>Array of <see cref="Customer"/> objects.</returns>
        /// <exception cref="ArgumentNullException">user</exception>
        public Task<IQueryResult<Customer>> GetAll(PortosPrincipal user, CustomerQuery query, CancellationToken cancellationToken)
        {
            if (user == null) { throw new ArgumentNullException(nameof(user)); }

            user.RequireAuthentication();

            return customers.GetAll(query, cancellationToken);
        }

        /// <summary>
        /// Returns the total number of <see cref="Customer"/> objects.
        /// </summary>
        /// <returns>Total number of <see cref="Customer"/> objects.</returns>
        /// <exception cref="ArgumentNullException">user</exception>
        public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null) { throw new ArgumentNullException(nameof(user)); }

            user.RequireAuthentication();

            return customers.Count(cancellationToken);
        }

        /// <summary>
        /// Returns the total number of <see cref="Customer"/> objects matching the filter.
        /// </summary>
        /// <returns>Total number of <see cref="Customer"/> objects matching the filter.</returns>
        /// <exception cref="ArgumentNullException">user</exception>
        public Task<long> Count(PortosPrincipal user, CustomerQueryFilter filter, CancellationToken cancellationToken)
        {
            if (user == null) { throw new ArgumentNullException(nameof(user)); }

            user.RequireAuthentication();

            return customers.Count(filter, cancellationToken);
        }

        /// <summary>
        /// Returns <see cref="Customer"/> with specified card id.
        /// </summary>
        /// <returns><see cref="Customer"/> with specified card id.</returns>
        /// <exception cref="ArgumentNullException">user</exception>
        /// <exception cref="ArgumentException">cardId</exception>
        public Task<Customer> GetByCardId(PortosPrincipal user, string cardId, CancellationToken cancellationToken)
        {
            if (user == null) { throw new ArgumentNullException(nameof(user)); }
            if (cardId.IsNullOrEmpty()) { throw new ArgumentException(ValidationMessages.NotEmpty, nameof(cardId)); }

            user.RequireAuthentication();

            return customers.GetByCardId(cardId, cancellationToken);
        }

        /// <summary>
        /// Creates <see cref="Customer"/> in database.
        /// </summary>
        /// <returns>Created <see cref="Customer"/>.</returns>
        /// <exception cref="ArgumentNullException">user</exception>
        /// <exception cref="ArgumentNullException">customer</exception>
        public async Task<Customer> Create(PortosPrincipal user, Customer customer, CancellationToken cancellationToken)
        {
            if (user == null) { throw new ArgumentNullException(nameof(user)); }
            if (customer == null) { throw new ArgumentNullException(nameof(customer)); }

            customer.ValidateAndThrow();

            // Always authorize (even if customerDelta has no changes).
            var customerDelta = new CustomerDelta(customer, null);
            customerDelta.Authorize(user);

            try
            {
                customer = await customers.Create(customer, cancellationToken).ConfigureAwait(false);
            }
            catch (DuplicateKeyException exception)
            {
                throw exception.ToValidationException();
            }

            // Raise specialized resource created event.                
            RaiseResourceCreatedEvent(user, customer);

            // Raise generalized resource changed event.
            await NotificationService.RaiseResourceCreatedAsync(user, "customers", customer, cancellationToken).ConfigureAwait(false);

            // Credit logging runs after the write and the notifications, so a failed create leaves
            // no log entry.
            if (customerDelta.IsCreditChanged)
            {
                LogManualCreditChange(user.Identity, customerDelta);
            }

            return customer;
        }

        /// <summary>
        /// Updates specified <see cref="Customer"/> in database. If <see cref="Customer"/> does not already exist, creates a new one.
        /// </summary>
        /// <returns>Inserted <see cref="Customer"/>.</returns>
        /// <exception cref="ArgumentNullException">user</exception>
        /// <exception cref="ArgumentNullException">customer</exception>
        public async Task<Customer> UpdateOrCreate(PortosPrincipal user, Customer customer, CancellationToken cancellationToken)
        {
            if (user == null) { throw new ArgumentNullException(nameof(user)); }
            if (customer == null) { throw new ArgumentNullException(nameof(customer)); }

            customer.ValidateAndThrow();

            CustomerDelta customerDelta;

            // The lock covers reading the original, authorizing and writing, so two concurrent
            // updates of one customer cannot both compare against the same original; it waits up
            // to 10000 ms.
            using (await resourceLocker.LockAsync(customer, Constants.ResourceLockWaitTimeout, cancellationToken).ConfigureAwait(false))
            {

                // The delta is read inside the lock so the credit comparison uses the value stored
                // just before this write.
                customerDelta = await GetCustomerDelta(customer, cancellationToken).ConfigureAwait(false);

                // Always authorize (even if customerDelta has no changes).
                customerDelta.Authorize(user);

                try
                {
                    customer = await customers.UpdateOrCreate(customer, cancellationToken).ConfigureAwait(false);
                }
                catch (CyroRex.Data.Exceptions.DuplicateKeyException exception)
                {
                    throw exception.ToValidationException();
                }
            }

            // Events and notifications are raised after the lock is released, so slow listeners do
            // not hold it.
            var resourceAction = customerDelta.GetResourceChangeAction();

            // Raise generalized resource changed event.
            RaiseResourceChangedEvent(user, resourceAction, customer);
            await NotificationService.RaiseResourceChangedAsync(user, "customers", resourceAction, customer, cancellationToken).ConfigureAwait(false);

            if (customerDelta.IsCreditChanged)
            {
                LogManualCreditChange(user.Identity, customerDelta);
            }

            return customer;
        }

        /// <summary>
        /// Deletes <see cref="Customer"/> with specified id in the database.
        /// </summary>
        /// <returns>Deleted <see cref="Customer"/>.</returns>
        /// <exception cref="ArgumentNullException">user</exception>
        /// <exception cref="ArgumentException">cardId</exception>
        public async Task<Customer> DeleteByCardId(PortosPrincipal user, string cardId, CancellationToken cancellationToken)
        {
            if (user == null) { throw new ArgumentNullException(nameof(user)); }
            if (cardId.IsNullOrEmpty()) { throw new ArgumentException(ValidationMessages.NotEmpty, nameof(cardId)); }

            // Deletion checks the customer-delete role, and needs no lookup before the lock.
            user.RequireRole(Roles.CustomerDelete);

            Customer customer;

            // The lock is taken by card id for the Customer type, the same resource key the update
            // path locks through the customer.
            using (await resourceLocker.LockAsync<Customer>(cardId, Constants.ResourceLockWaitTimeout, cancellationToken).ConfigureAwait(false))
            {
                customer = await customers.DeleteByCardId(cardId, cancellationToken).ConfigureAwait(false);
            }

            // A missing card id returns null and raises no events.
            if (customer != null)
            {
                // Raise specialized event.
                RaiseResourceDeletedEvent(user, customer);
                // Raise generalized event.
                await NotificationService.RaiseResourceDeletedAsync(user, "customers", customer, cancellationToken).ConfigureAwait(false);
            }

            return customer;
        }

        private async Task<CustomerDelta> GetCustomerDelta(Customer customer, CancellationToken cancellationToken)
        {
            if (customer == null)
            {
                throw new ArgumentNullException(nameof(customer));
            }

            Customer originalCustomer = null;
            // A customer without a card id is never looked up, so its delta counts as new.
            if (!string.IsNullOrEmpty(customer.CardId))
            {
                originalCustomer = await customers.GetByCardId(customer.CardId, cancellationToken).ConfigureAwait(false);
            }

            return new CustomerDelta(customer, originalCustomer);
        }

        private void LogManualCreditChange(PortosIdentity user, CustomerDelta customerDelta)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (customerDelta == null)
            {
                throw new ArgumentNullException(nameof(customerDelta));
            }

            if (!customerDelta.IsCreditChanged)
            {
                return;
            }

            // The card id comes from the new instance when present, otherwise from the original.
            var customer = customerDelta.Instance ?? customerDelta.OriginalInstance;

            // Either credit may be empty in the message: the original is null for a new customer.
            var message = $"User '{user.UserName}' manually changed credit balance of customer with card ID '{customer.CardId}', from '{customerDelta.OriginalInstance?.Credit}' to '{customerDelta.Instance?.Credit}', from device '{user.DeviceName}'.";
            logger.LogInformation(message);
        }
        #endregion
    }
}
