/*
 * Exposes daily sales reports from an injected repository and checks the calling principal before
 * every operation. Read methods throw on a null user, call RequireAuthentication and forward
 * straight to the repository. Write methods instead demand a specific role and run
 * ValidateAndThrow on the report. They also turn a repository DuplicateKeyException into a
 * validation exception. After a successful write they raise an in-process event through the base
 * class and then await a notification for the dailySalesReports resource. The repository is the
 * only state, and every call shares it.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Common.Extensions;
using CyroRex.Data.Exceptions;
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Events;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Interfaces.Events;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.mPOS.Core.Resources;
using CyroRex.Validation.Extensions;

namespace CyroRex.mPOS.Core.Services
{
    public sealed class DailySalesReportService : NotificationServiceBase, IDailySalesReportService
    {
        /// <summary>
        /// Also serves as the query source returned by the user-only GetAll, so its type has to
        /// convert to IQueryable&lt;DailySalesReport&gt;.
        /// </summary>
        private readonly IDailySalesReportRepository dailySalesReports;

        public DailySalesReportService(IEventAggregator eventAggregator, INotificationService notificationService, IDailySalesReportRepository dailySalesReportRepository)
            : base(eventAggregator, notificationService)
        {
            // A missing repository fails when the service is constructed, not on its first use.
            dailySalesReports = dailySalesReportRepository ?? throw new ArgumentNullException(nameof(dailySalesReportRepository));
        }

        public IQueryable<DailySalesReport> GetAll(PortosPrincipal user)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            // Returns the repository itself, not a loaded array, so filters the caller adds run
            // through the repository's query provider; authentication alone is enough here.
            return dailySalesReports;
        }

        public Task<IQueryResult<DailySalesReport>> GetAll(PortosPrincipal user, DailySalesReportQuery query, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return dailySalesReports.GetAll(query, cancellationToken);
        }

        public Task<DailySalesReport[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return dailySalesReports.GetAll(cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return dailySalesReports.Count(cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, DailySalesReportQueryFilter filter, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return dailySalesReports.Count(filter, cancellationToken);
        }

        public Task<DailySalesReport> Get(PortosPrincipal user, string id, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));
            // IsNullOrEmpty rejects both a null and an empty id before the authentication check or
            // any repository call.
            if (id.IsNullOrEmpty()) throw new ArgumentException(ValidationMessages.NotEmpty, nameof(id));

            user.RequireAuthentication();

            return dailySalesReports.Get(id, cancellationToken);
        }

        public async Task<DailySalesReport> Create(PortosPrincipal user, DailySalesReport dsr, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));
            if (dsr == null) throw new ArgumentNullException(nameof(dsr));

            // The role check comes before validation, so a caller without the create role is
            // rejected before the report is examined.
            user.RequireRole(Roles.DailySalesReportCreate);
            dsr.ValidateAndThrow();

            try
            {
                // The instance the repository returns replaces the argument, so the event, the
                // notification and the caller all get that returned object.
                dsr = await dailySalesReports.Create(dsr, cancellationToken);
            }
            catch (DuplicateKeyException exc)
            {
                // A key collision reaches callers as a validation failure, and no event or
                // notification follows because control leaves here.
                throw exc.ToValidationException();
            }

            // The local event goes out before the awaited notification; if the notification
            // throws, the report has already been created and the event already raised.
            RaiseResourceCreatedEvent(user, dsr);
            await NotificationService.RaiseResourceCreatedAsync(user, "dailySalesReports", dsr, cancellationToken);

            return dsr;
        }

        public async Task<DailySalesReport> UpdateOrCreate(PortosPrincipal user, DailySalesReport dsr, CancellationToken cancellationToken)
        {
            if (dsr == null) throw new ArgumentNullException(nameof(dsr));
            if (user == null) throw new ArgumentNullException(nameof(user));

            dsr.ValidateAndThrow();

            // A null or empty Id short-circuits to false without asking the repository, so such a
            // report counts as new and needs the create role.
            bool dsrExists = dsr.Id.IsNotNullNorEmpty() && await dailySalesReports.Exists(dsr.Id, cancellationToken);

            // Validation has already run by this point, the reverse of the order used in Create.
            user.RequireRole(dsrExists ? Roles.DailySalesReportUpdate : Roles.DailySalesReportCreate);

            try
            {
                dsr = await dailySalesReports.UpdateOrCreate(dsr, cancellationToken);
            }
            catch (DuplicateKeyException exc)
            {
                throw exc.ToValidationException();
            }

            // The reported action comes from the existence check made before the write, not from
            // anything the repository returns.
            var changeAction = dsrExists ? ResourceChangeAction.Updated : ResourceChangeAction.Created;

            RaiseResourceChangedEvent(user, changeAction, dsr);
            await NotificationService.RaiseResourceChangedAsync(user, "dailySalesReports", changeAction, dsr, cancellationToken);

            return dsr;
        }

        public async Task<DailySalesReport> Delete(PortosPrincipal user, string id, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));
            if (id.IsNullOrEmpty()) throw new ArgumentException(ValidationMessages.NotEmpty, nameof(id));

            user.RequireRole(Roles.DailySalesReportDelete);

            var dsr = await dailySalesReports.Delete(id, cancellationToken);

            // When the repository returns null, that null goes back to the caller and no event or
            // notification is raised.
            if (dsr != null)
            {
                RaiseResourceDeletedEvent(user, dsr);
                await NotificationService.RaiseResourceDeletedAsync(user, "dailySalesReports", dsr, cancellationToken);
            }

            return dsr;
        }
    }
}
