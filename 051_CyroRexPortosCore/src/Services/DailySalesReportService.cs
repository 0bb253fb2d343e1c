/*
 * Guards the daily sales report repository with sign-in and role checks, and raises change events
 * after each successful write. Reads need only a signed-in user and go straight to the repository.
 * Create, UpdateOrCreate, CloseManually and Delete each require a role chosen for that operation.
 * Each then saves or deletes, raises the base class event and awaits the notification service. A
 * report whose stored copy is closed cannot be changed through UpdateOrCreate, and a manual close
 * is also written to the log.
 */
using CyroRex.Portos.Core.Extensions;
using CyroRex.Portos.Core.Interfaces;
using CyroRex.Portos.Core.Interfaces.Events;
using CyroRex.Portos.Core.Interfaces.Repositories;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.Portos.Core.Resources;
using CyroRex.Common.Extensions;
using CyroRex.Data.Querying;
using CyroRex.Data.Storage.Exceptions;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Core.Services
{
    public sealed class DailySalesReportService : NotificationServiceBase, IDailySalesReportService
    {
        /// <summary>
        /// Repository used for every read and write; GetAll(user) also returns it as the
        /// IQueryable.
        /// </summary>
        private readonly IDailySalesReportRepository dailySalesReports;
        private readonly ILogger logger;

        public DailySalesReportService(
            ILoggerFactory loggerFactory,
            IEventAggregator eventAggregator,
            INotificationService notificationService,
            IDailySalesReportRepository dailySalesReportRepository)
            : base(eventAggregator, notificationService)
        {
            if (loggerFactory is null)
                throw new ArgumentNullException(nameof(loggerFactory));

            this.logger = loggerFactory.CreateLogger<DailySalesReportService>();

            this.dailySalesReports = dailySalesReportRepository ?? throw new ArgumentNullException(nameof(dailySalesReportRepository));
        }

        /// <summary>
        /// Returns the repository as an unexecuted query after the sign-in check, so filtering
        /// happens in the caller.
        /// </summary>
        public IQueryable<DailySalesReport> GetAll(PortosPrincipal user)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return dailySalesReports;
        }

        public Task<IQueryResult<DailySalesReport>> GetAll(PortosPrincipal user, DailySalesReportQuery query, CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return dailySalesReports.GetAll(query, cancellationToken);
        }

        public Task<DailySalesReport[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return dailySalesReports.GetAll(cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return dailySalesReports.Count(cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, DailySalesReportQueryFilter filter, CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return dailySalesReports.Count(filter, cancellationToken);
        }

        public Task<DailySalesReport> Get(PortosPrincipal user, string id, CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));
            if (id.IsNullOrEmpty())
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(id));

            user.RequireAuthentication();

            return dailySalesReports.Get(id, cancellationToken);
        }

        /// <summary>
        /// The role check runs before validation, so an unauthorized user fails on the role even
        /// for invalid input; the stored report replaces the argument before events are raised.
        /// </summary>
        public async Task<DailySalesReport> Create(PortosPrincipal user, DailySalesReport dsr, CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));
            if (dsr is null)
                throw new ArgumentNullException(nameof(dsr));

            user.RequireRole(Roles.DailySalesReportCreate);
            dsr.ValidateAndThrow();

            try
            {
                dsr = await dailySalesReports.Create(dsr, cancellationToken);
            }
            catch (StorageDuplicateKeyException e)
            {
                throw e.ToValidationException();
            }

            RaiseResourceCreatedEvent(user, dsr);
            await NotificationService.RaiseResourceCreatedAsync(user, dsr, cancellationToken);
            return dsr;
        }

        public async Task<DailySalesReport> UpdateOrCreate(PortosPrincipal user, DailySalesReport dsr, CancellationToken cancellationToken)
        {
            if (dsr is null)
                throw new ArgumentNullException(nameof(dsr));
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            // Unlike Create, validation runs first here, and before the stored copy is read.
            dsr.ValidateAndThrow();

            // The existence check decides both the required role and the change action raised
            // afterwards.
            bool dsrExists = false;
            // Without an Id there is nothing to look up. For example, an empty Id leaves dsrExists
            // false, so Create rights are needed and a Created change is raised, the same as for
            // an Id that is not in the store.
            if (dsr.Id.IsNotNullNorEmpty())
            {
                var stored = await dailySalesReports.Get(dsr.Id, cancellationToken);
                dsrExists = stored != null;
                // A closed stored report is rejected before the role check, so even a user with
                // update rights cannot modify it here.
                if (dsrExists && stored.IsClosed)
                    throw new InvalidOperationException("Cannot modify daily sales report that is aleady marked as closed.");
            }

            var requiredRole = dsrExists
                ? Roles.DailySalesReportUpdate
                : Roles.DailySalesReportCreate;
            user.RequireRole(requiredRole);

            try
            {
                dsr = await dailySalesReports.UpdateOrCreate(dsr, cancellationToken);
            }
            catch (StorageDuplicateKeyException e)
            {
                throw e.ToValidationException();
            }

            // The action reflects the state read before the save, not anything returned by the
            // repository.
            var resourceChangeAction = dsrExists
                ? CyroRex.Portos.Core.Events.ResourceChangeAction.Updated
                : CyroRex.Portos.Core.Events.ResourceChangeAction.Created;
            RaiseResourceChangedEvent(user, resourceChangeAction, dsr);
            await NotificationService.RaiseResourceChangedAsync(user, resourceChangeAction, dsr, cancellationToken);
            return dsr;
        }

        /// <summary>
        /// Loads the report, marks it closed, revalidates it and saves it. When no report has the
        /// id, nothing is saved, raised or logged, and null is returned.
        /// </summary>
        public async Task<DailySalesReport> CloseManually(PortosPrincipal user, string id, CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));
            if (id.IsNullOrEmpty())
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(id));

            user.RequireRole(Roles.DailySalesReportCloseManually);

            var dsr = await dailySalesReports.Get(id, cancellationToken).ConfigureAwait(false);
            if (dsr != null)
            {
                // DateTime.Now is the local time of the machine running this code, not UTC.
                dsr.CloseManually(DateTime.Now);
                // Validated again because closing changes the report after it was loaded.
                dsr.ValidateAndThrow();

                dsr = await dailySalesReports.UpdateOrCreate(dsr, cancellationToken);
                RaiseResourceUpdatedEvent(user, dsr);
                await NotificationService.RaiseResourceUpdatedAsync(user, dsr, cancellationToken);

                // The log entry names the user and the device from the caller's identity.
                var message = $"User '{user.Identity.Name}' performed manual close of daily sales report from device '{user.Identity.DeviceName}'.";
                logger.LogInformation(message);
            }
            return dsr;
        }

        /// <summary>
        /// When the repository returns null, no event is raised and null is returned to the caller.
        /// </summary>
        public async Task<DailySalesReport> Delete(PortosPrincipal user, string id, CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));
            if (id.IsNullOrEmpty())
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(id));

            user.RequireRole(Roles.DailySalesReportDelete);

            var dsr = await dailySalesReports.Delete(id, cancellationToken);
            if (dsr != null)
            {
                RaiseResourceDeletedEvent(user, dsr);
                await NotificationService.RaiseResourceDeletedAsync(user, dsr, cancellationToken);
            }

            return dsr;
        }
    }
}
