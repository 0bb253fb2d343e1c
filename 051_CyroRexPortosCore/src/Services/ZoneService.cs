/*
 * Serves zone reads to any authenticated user and guards zone writes with role checks and
 * consistency rules. Create, UpdateOrCreate and DeleteByName each build a ZoneDelta from the
 * incoming and stored zone and pass it to AuthorizeZoneDelta. Each then persists through the zone
 * repository and raises an in-process event, then a notification, in that order.
 * AuthorizeZoneDelta picks the role from the delta, refuses to drop tables that open tickets still
 * reference, and checks that a named default fiscal exists. Duplicate-key storage errors are
 * rethrown as validation exceptions.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FluentValidation;
using CyroRex.Data.Querying;
using CyroRex.Data.Storage.Exceptions;
using CyroRex.NData.Extensions;
using CyroRex.Portos.Core.Events;
using CyroRex.Portos.Core.Extensions;
using CyroRex.Portos.Core.Interfaces;
using CyroRex.Portos.Core.Interfaces.Events;
using CyroRex.Portos.Core.Interfaces.Repositories;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Deltas;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Core.Resources;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.Validation;
using CyroRex.Validation.Extensions;
using static System.Threading.Tasks.Task;
using static CyroRex.Common.Extensions.StringExtensions;
using static CyroRex.NData.IQueryModelFilterExtensions;

namespace CyroRex.Portos.Core.Services
{
    public class ZoneService : NotificationServiceBase, IZoneService
    {
        private readonly IZoneRepository zones;
        private readonly ITicketRepository tickets;
        private readonly IFiscalRepository fiscals;


        public ZoneService(IEventAggregator eventAggregator,
                           INotificationService notificationService,
                           IZoneRepository zones,
                           ITicketRepository tickets,
                           IFiscalRepository fiscals)
            : base(eventAggregator, notificationService)
        {
            this.zones = zones ?? throw new ArgumentNullException(nameof(zones));
            this.tickets = tickets ?? throw new ArgumentNullException(nameof(tickets));
            this.fiscals = fiscals ?? throw new ArgumentNullException(nameof(fiscals));
        }


        /// <summary>
        /// Returns the repository itself as the query source. Authentication is checked only when
        /// the query is handed out, not when it is later enumerated.
        /// </summary>
        public IQueryable<Zone> GetAll(PortosPrincipal user)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return zones;
        }


        public Task<Zone[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return zones.GetAll(cancellationToken);
        }


        public Task<IQueryResult<Zone>> GetAll(PortosPrincipal user, ZoneQuery query, CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return zones.GetAll(query, cancellationToken);
        }


        public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return zones.Count(cancellationToken);
        }


        public Task<long> Count(PortosPrincipal user, ZoneQueryFilter filter, CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return zones.Count(filter, cancellationToken);
        }


        public Task<Zone> GetByName(PortosPrincipal user, string zoneName, CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));
            // Empty names are rejected before authentication is checked.
            if (zoneName.IsNullOrEmpty())
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(zoneName));

            user.RequireAuthentication();

            return zones.GetByName(zoneName, cancellationToken);
        }


        /// <summary>
        /// Validation runs before authorization, so invalid input fails even for users who lack the
        /// create role.
        /// </summary>
        public async Task<Zone> Create(PortosPrincipal user, Zone zone, CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));
            if (zone is null)
                throw new ArgumentNullException(nameof(zone));

            zone.ValidateAndThrow();

            // No original instance is supplied; AuthorizeZoneDelta chooses the required role from
            // the delta's flags.
            var delta = new ZoneDelta(zone, null);
            await AuthorizeZoneDelta(delta, user, cancellationToken);

            try
            {
                zone = await zones.Create(zone, cancellationToken);
            }
            catch (StorageDuplicateKeyException ex)
            {
                // A duplicate-key storage error reaches the caller as a validation exception
                // instead of a storage exception.
                throw ex.ToValidationException();
            }

            // The event and the notification are raised only after the repository call succeeds.
            // If the notification fails, nothing here undoes the stored zone.
            RaiseResourceCreatedEvent(user, zone);

            await NotificationService.RaiseResourceCreatedAsync(user, zone, cancellationToken);

            return zone;
        }


        public async Task<Zone> UpdateOrCreate(PortosPrincipal user, Zone zone, CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));
            if (zone is null)
                throw new ArgumentNullException(nameof(zone));

            zone.ValidateAndThrow();

            // The stored zone is looked up by name, so the name is what decides between update and
            // create.
            var originalZone = await zones.GetByName(zone.Name, cancellationToken);
            var delta = new ZoneDelta(zone, originalZone);

            await AuthorizeZoneDelta(delta, user, cancellationToken);

            try
            {
                zone = await zones.UpdateOrCreate(zone, cancellationToken);
            }
            catch (StorageDuplicateKeyException ex)
            {
                throw ex.ToValidationException();
            }

            // The action comes from the delta built before saving, so it reflects whether a zone
            // with this name existed at lookup time.
            var action = delta.GetResourceChangeAction();

            RaiseResourceChangedEvent(user, action, zone);

            await NotificationService.RaiseResourceChangedAsync(user, action, zone, cancellationToken);

            return zone;
        }


        public async Task<Zone> DeleteByName(PortosPrincipal user, string zoneName, CancellationToken cancellationToken)
        {
            // Unlike the other methods, this checks zoneName before user.
            if (zoneName.IsNullOrEmpty())
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(zoneName));
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            var zone = await zones.GetByName(zoneName, cancellationToken);

            // A missing zone returns null with no role check, event or notification.
            if (zone != null)
            {
                var delta = new ZoneDelta(null, zone);
                await AuthorizeZoneDelta(delta, user, cancellationToken);

                zone = await zones.DeleteByName(zoneName, cancellationToken);
            }

            // Events are raised only when the repository delete returned a zone.
            if (zone != null)
            {
                RaiseResourceDeletedEvent(user, zone);
                await NotificationService.RaiseResourceDeletedAsync(user, zone, cancellationToken);
            }

            return zone;
        }


        /// <summary>
        /// Every write must pass these rules. Cancellation is checked first and the role second,
        /// both before any repository query runs.
        /// </summary>
        private async Task AuthorizeZoneDelta(ZoneDelta zoneDelta, PortosPrincipal user, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // Example: a delta where IsNew and IsUpdated are both false requires Roles.ZoneDelete.
            var role = zoneDelta.IsNew ? Roles.ZoneCreate : zoneDelta.IsUpdated ? Roles.ZoneUpdate : Roles.ZoneDelete;

            user.RequireRole(role);

            // Only tables removed by this change are checked for open tickets; kept or added
            // tables are never queried.
            var deletedTableNames = zoneDelta.ItemsDelta.DeletedTables.Select(i => i.Name).ToArray();
            // Falls back to OriginalInstance when Instance is null, so a delta without a current
            // instance still yields a zone name.
            var zone = zoneDelta.Instance ?? zoneDelta.OriginalInstance;
            var zoneName = zone.Name;

            if (await AreLocationsInUse(zoneName, deletedTableNames, cancellationToken))
                throw new InvalidOperationException(Messages.UnableToModifyTableInUse);

            // Deleted zones skip the fiscal check. A null or empty DefaultFiscalName means no
            // default fiscal and passes.
            if (!zoneDelta.IsDeleted)
            {
                var fiscalName = zone.DefaultFiscalName;
                if (!string.IsNullOrEmpty(fiscalName) && !await fiscals.ExistsByName(zone.DefaultFiscalName, cancellationToken))
                {
                    var message = Messages.FiscalDoesNotExistFormat.FormatWith(fiscalName);
                    // The failure is attached to the DefaultFiscalName member, so it surfaces as a
                    // field-level validation error.
                    throw new MemberValidationFailure(nameof(Zone.DefaultFiscalName), message).ToValidationException(zone);
                }
            }
        }


        /// <summary>
        /// Returns true when at least one open ticket sits in this zone at one of the given tables.
        /// For example, tables {A, B} with one open ticket at this zone's table B gives a count of
        /// 1, so the result is true.
        /// </summary>
        private async Task<bool> AreLocationsInUse(string zoneName, string[] tableNames, CancellationToken cancellationToken)
        {
            var found = false;

            cancellationToken.ThrowIfCancellationRequested();

            // With an empty table list, no query runs and the result stays false.
            if (tableNames.Length > 0)
            {
                var ticketQueryFilter = new TicketQueryFilter();

                // Closed tickets are excluded, so tables referenced only by closed tickets can
                // still be removed.
                ticketQueryFilter.IsClosed.Value = false;
                ticketQueryFilter.LocationZoneName.Equal(zoneName);
                ticketQueryFilter.LocationTableName.In(tableNames);

                var count = await tickets.Count(ticketQueryFilter, cancellationToken);

                found = count > 0;
            }

            return found;
        }
    }
}
