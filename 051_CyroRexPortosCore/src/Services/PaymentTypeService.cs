/*
 * Manages payment types, keyed by a byte number, for a PortosPrincipal caller, with the same
 * access and announcement steps as the order endpoint service. Reads and counts need only
 * authentication, while writes need a create, update or delete role. A successful write publishes
 * a ResourceChangedEvent through the event aggregator and then awaits the notification service.
 * Duplicate-key storage errors become validation exceptions and stop both announcements.
 */
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Events;
using CyroRex.Portos.Core.Extensions;
using CyroRex.Portos.Core.Interfaces.Events;
using CyroRex.Portos.Core.Interfaces.Repositories;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.Data.Storage.Exceptions;

using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using static CyroRex.Portos.Core.Extensions.INotificationServiceExtensions;

namespace CyroRex.Portos.Core.Services
{
    public sealed class PaymentTypeService : NotificationServiceBase, IPaymentTypeService
    {
        private readonly IPaymentTypeRepository paymentTypes;

        public PaymentTypeService(IEventAggregator eventAggregator,
                                  Interfaces.INotificationService notificationService,
                                  IPaymentTypeRepository paymentTypeRepository)
                                  : base(eventAggregator, notificationService)
        {
            paymentTypes = paymentTypeRepository ?? throw new ArgumentNullException(nameof(paymentTypeRepository));
        }

        public IQueryable<PaymentType> GetAll(PortosPrincipal user)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            // The repository itself is the query source. Authentication is checked only at this
            // call, not when the caller enumerates the result.
            return paymentTypes;
        }

        /// <summary>
        /// As a non-async method, a null user or failed authentication throws synchronously here
        /// and in the other reads and counts.
        /// </summary>
        public Task<PaymentType[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return paymentTypes.GetAll(cancellationToken);
        }

        public Task<IQueryResult<PaymentType>> GetAll(PortosPrincipal user, PaymentTypeQuery query, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return paymentTypes.GetAll(query, cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return paymentTypes.Count(cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, PaymentTypeQueryFilter filter, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return paymentTypes.Count(filter, cancellationToken);
        }

        /// <summary>
        /// The number needs no range check, since any byte value from 0 to 255 is passed straight
        /// to the repository.
        /// </summary>
        public Task<PaymentType> GetByNumber(PortosPrincipal user, byte paymentTypeNumber, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return paymentTypes.GetByNumber(paymentTypeNumber, cancellationToken);
        }

        public async Task<PaymentType> Create(PortosPrincipal user, PaymentType paymentType, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (paymentType == null)
            {
                throw new ArgumentNullException(nameof(paymentType));
            }

            // The role comes before validation, so a missing permission fails first even when the
            // input is also invalid.
            user.RequireRole(Roles.PaymentTypeCreate);

            paymentType.ValidateAndThrow();

            try
            {
                // The stored instance from the repository replaces the argument and is what the
                // events and the caller receive.
                paymentType = await paymentTypes.Create(paymentType, cancellationToken);
            }
            catch (StorageDuplicateKeyException dkex)
            {
                throw dkex.ToValidationException();
            }

            // Reached only after storage succeeded. The in-process event goes out before the
            // notification service call is awaited.
            RaiseResourceCreatedEvent(user, paymentType);

            await NotificationService.RaiseResourceCreatedAsync(user, paymentType, cancellationToken);

            return paymentType;
        }

        public async Task<PaymentType> UpdateOrCreate(PortosPrincipal user, PaymentType paymentType, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (paymentType == null)
            {
                throw new ArgumentNullException(nameof(paymentType));
            }

            paymentType.ValidateAndThrow();

            // Every payment type has a number, so this lookup always queries storage, unlike the
            // name check in the order endpoint service. The lookup and the role check sit outside
            // the try, so only the UpdateOrCreate call below has its duplicate-key failure
            // converted.
            var paymentTypeExists = await paymentTypes.ExistsByNumber(paymentType.Number, cancellationToken);

            var requiredRole = paymentTypeExists ? Roles.PaymentTypeUpdate : Roles.PaymentTypeCreate;
            user.RequireRole(requiredRole);

            try
            {
                paymentType = await paymentTypes.UpdateOrCreate(paymentType, cancellationToken);
            }
            catch (StorageDuplicateKeyException dkex)
            {
                throw dkex.ToValidationException();
            }

            // A number already stored gives requiredRole PaymentTypeUpdate and action Updated. An
            // unused number gives PaymentTypeCreate and Created. Both are decided from the lookup
            // before the write.
            var resourceChange = paymentTypeExists ? ResourceChangeAction.Updated : ResourceChangeAction.Created;

            RaiseResourceChangedEvent(user, resourceChange, paymentType);

            await NotificationService.RaiseResourceChangedAsync(user, resourceChange, paymentType, cancellationToken);

            return paymentType;
        }

        public async Task<PaymentType> DeleteByNumber(PortosPrincipal user, byte paymentTypeNumber, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            // The number gets no argument check, and only the delete role guards the repository
            // call.
            user.RequireRole(Roles.PaymentTypeDelete);

            var paymentType = await paymentTypes.DeleteByNumber(paymentTypeNumber, cancellationToken);

            // A null result from the repository raises no events and is returned unchanged.
            if (paymentType != null)
            {
                RaiseResourceDeletedEvent(user, paymentType);

                await NotificationService.RaiseResourceDeletedAsync(user, paymentType, cancellationToken);
            }

            return paymentType;
        }
    }
}
