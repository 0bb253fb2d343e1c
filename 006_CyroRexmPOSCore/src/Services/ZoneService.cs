/*
 * Manages zones for a signed-in user. Read methods require authentication and pass straight
 * through to the zone repository. Create, upsert and delete first build a ZoneDelta and authorize
 * it, then write through the repository, raise an in-process event, and finally send a "zones"
 * notification. Authorization picks a role from the delta, refuses changes that remove tables
 * still holding open tickets, and checks that a named default fiscal exists. Duplicate-key errors
 * from the repository come back to callers as validation exceptions.
 */
namespace CyroRex.mPOS.Core.Services
{
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using CyroRex.Data.Querying;
    using CyroRex.Data.Exceptions;
    using CyroRex.Common.Extensions;
    using CyroRex.NData.Extensions;
    using CyroRex.Validation;
    using CyroRex.Validation.Extensions;
    using CyroRex.mPOS.Core.Events;
    using CyroRex.mPOS.Core.Models;
    using CyroRex.mPOS.Core.Interfaces;
    using CyroRex.mPOS.Core.Extensions;
    using CyroRex.mPOS.Core.Interfaces.Events;
    using CyroRex.mPOS.Core.Interfaces.Repositories;
    using CyroRex.mPOS.Core.Models.Deltas;
    using CyroRex.mPOS.Core.Models.Queries;
    using CyroRex.mPOS.Core.Models.Security;
    using CyroRex.mPOS.Core.Resources;

    public class ZoneService : NotificationServiceBase, IZoneService
    {
        private readonly IZoneRepository zones;
        private readonly ITicketRepository tickets;
        private readonly IFiscalRepository fiscals;

        /// <summary>
        /// All three repositories are required; the event aggregator and notification service go to
        /// the base class, which exposes NotificationService.
        /// </summary>
        public ZoneService(IEventAggregator eventAggregator, INotificationService notificationService, IZoneRepository zones, ITicketRepository tickets, IFiscalRepository fiscals)
            : base(eventAggregator, notificationService)
        {
            this.zones = zones ?? throw new ArgumentNullException("zones");
            this.tickets = tickets ?? throw new ArgumentNullException("tickets");
            this.fiscals = fiscals ?? throw new ArgumentNullException("fiscals");
        }

        /// <summary>
        /// Returns the repository itself as the queryable, so the caller composes the query and
        /// nothing runs until enumeration; authentication is checked only at this call.
        /// </summary>
        public IQueryable<Zone> GetAll(PortosPrincipal user)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            user.RequireAuthentication();

            return this.zones;
        }

        public Task<Zone[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            user.RequireAuthentication();

            return this.zones.GetAll(cancellationToken);
        }

        public Task<IQueryResult<Zone>> GetAll(PortosPrincipal user, ZoneQuery query, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            user.RequireAuthentication();

            return this.zones.GetAll(query, cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            user.RequireAuthentication();

            return this.zones.Count(cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, ZoneQueryFilter filter, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            user.RequireAuthentication();

            return this.zones.Count(filter, cancellationToken);
        }

        /// <summary>
        /// Argument checks run before authentication, so a null user or an empty name throws an
        /// argument exception even for an unauthenticated caller.
        /// </summary>
        public Task<Zone> GetByName(PortosPrincipal user, string zoneName, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            if (string.IsNullOrEmpty(zoneName))
            {
                throw new ArgumentException(ValidationMessages.NotEmpty, "zoneName");
            }

            user.RequireAuthentication();

            return this.zones.GetByName(zoneName, cancellationToken);
        }

        public async Task<Zone> Create(PortosPrincipal user, Zone zone, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            if (zone == null)
            {
                throw new ArgumentNullException("zone");
            }

            // Validation runs before authorization, so malformed input is reported even to a user
            // who lacks the create role.
            zone.ValidateAndThrow();

            // No original instance is given here, unlike in UpdateOrCreate, which looks one up
            // first.
            var zoneDelta = new ZoneDelta(zone, null);

            await this.AuthorizeZoneDelta(zoneDelta, user, cancellationToken);

            try
            {
                zone = await this.zones.Create(zone, cancellationToken);
            }
            catch (DuplicateKeyException ex)
            {
                // A name clash in the store becomes a validation exception with one Unique failure
                // for each key, targeting the model stored on the exception.
                throw ex.ToValidationException();
            }

            // The event is raised before the notification is awaited; if the notification fails,
            // the zone is already stored and the event already raised.
            this.RaiseResourceCreatedEvent(user, zone);

            await this.NotificationService.RaiseResourceCreatedAsync(user, "zones", zone, cancellationToken);

            return zone;
        }

        public async Task<Zone> UpdateOrCreate(PortosPrincipal user, Zone zone, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            if (zone == null)
            {
                throw new ArgumentNullException("zone");
            }

            zone.ValidateAndThrow();

            // The existing zone is looked up by name, and the delta is built against it to decide
            // between insert and update.
            var originalZone = await this.zones.GetByName(zone.Name, cancellationToken);
            var zoneDelta = new ZoneDelta(zone, originalZone);

            await this.AuthorizeZoneDelta(zoneDelta, user, cancellationToken);

            try
            {
                zone = await this.zones.UpdateOrCreate(zone, cancellationToken);
            }
            catch (DuplicateKeyException ex)
            {
                throw ex.ToValidationException();
            }

            // The action is read from the delta built before the write, not from what the
            // repository returned.
            var resourceChangeAction = zoneDelta.GetResourceChangeAction();

            this.RaiseResourceChangedEvent(user, resourceChangeAction, zone);

            await this.NotificationService.RaiseResourceChangedAsync(user, "zones", resourceChangeAction, zone, cancellationToken);

            return zone;
        }
        
        public async Task<Zone> DeleteByName(PortosPrincipal user, string zoneName, CancellationToken cancellationToken)
        {
            // Here the zone name is checked before the user, the reverse of the order used in the
            // other methods.
            if (string.IsNullOrEmpty(zoneName))
            {
                throw new ArgumentException(ValidationMessages.NotEmpty, "zoneName");
            }

            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            // If no zone has this name, authorization and deletion are skipped and null is
            // returned with no event or notification.
            var zone = await this.zones.GetByName(zoneName, cancellationToken);

            if (zone != null)
            {
                var zoneDelta = new ZoneDelta(null, zone);

                await this.AuthorizeZoneDelta(zoneDelta, user, cancellationToken);

                // The delete result replaces the looked-up zone, so if the repository returns
                // null, no event or notification follows.
                zone = await this.zones.DeleteByName(zoneName, cancellationToken);
            }

            if (zone != null)
            {
                this.RaiseResourceDeletedEvent(user, zone);

                await this.NotificationService.RaiseResourceDeletedAsync(user, "zones", zone, cancellationToken);
            }

            return zone;
        }

        private async Task AuthorizeZoneDelta(ZoneDelta zoneDelta, PortosPrincipal user, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // Required role

            Roles requiredRole;

            // New needs ZoneCreate and updated needs ZoneUpdate; anything else, including a delta
            // that is neither new nor updated, needs ZoneDelete.
            if (zoneDelta.IsNew)
            {
                requiredRole = Roles.ZoneCreate;
            }
            else if (zoneDelta.IsUpdated)
            {
                requiredRole = Roles.ZoneUpdate;
            }
            else
            {
                requiredRole = Roles.ZoneDelete;
            }

            user.RequireRole(requiredRole);

            // Check if zone locations are in use

            var deletedTableNames = zoneDelta.ItemsDelta.DeletedTables.Select(i => i.Name).ToArray();
            // For deletes Instance is null, so the original supplies the name; for creates and
            // updates the new instance is used.
            var zone = zoneDelta.Instance ?? zoneDelta.OriginalInstance;
            var zoneName = zone.Name;
            // Only tables listed as deleted in the delta's item changes are checked for open
            // tickets.
            var areLocationsInUse = await this.AreLocationsInUse(zoneName, deletedTableNames, cancellationToken);

            if (areLocationsInUse)
            {
                // One open ticket on a removed table blocks the whole create, update or delete.
                throw new InvalidOperationException(Messages.UnableToModifyTableInUse);
            }

            // Check fiscal

            if (!zoneDelta.IsDeleted)
            {
                // Deleted zones skip the fiscal check, and an empty or null default fiscal name is
                // accepted without a lookup.
                var defaultFiscalName = zone.DefaultFiscalName;

                if (!string.IsNullOrEmpty(defaultFiscalName))
                {
                    var existFiscal = await this.fiscals.ExistsByName(zone.DefaultFiscalName, cancellationToken);

                    if (!existFiscal)
                    {
                        var exMessage = Messages.FiscalDoesNotExistFormat.FormatWith(defaultFiscalName);
                        var exFailure = new MemberValidationFailure("DefaultFiscalName", exMessage);

                        // Reported as a DefaultFiscalName member failure against the zone, the
                        // same exception type that duplicate keys produce.
                        throw exFailure.ToValidationException(zone);
                    }
                }
            }
        }

        private async Task<bool> AreLocationsInUse(string zoneName, string[] tableNames, CancellationToken cancellationToken)
        {
            var areLocationsInUse = false;

            cancellationToken.ThrowIfCancellationRequested();

            // With no removed tables, no ticket query is made and the result is false.
            if (tableNames.Length > 0)
            {
                var filter = new TicketQueryFilter();
                {
                    // Counts only open tickets in this zone whose table is among the removed
                    // names; for example, removing tables A and B while one ticket is open on B
                    // gives a count of 1 and returns true.
                    filter.IsClosed.Value = false;
                    filter.LocationZoneName.Equal(zoneName);
                    filter.LocationTableName.In(tableNames);
                }

                var totalCount = await this.tickets.Count(filter, cancellationToken);

                areLocationsInUse = totalCount > 0;
            }

            return areLocationsInUse;
        }
    }
}
