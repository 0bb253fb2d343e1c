/*
 * Guards VAT records with authentication and role checks, then passes reads, counts and writes to
 * the VAT repository. After each successful create, update or delete it publishes an in-process
 * event and a notification. Records are addressed by category. UpdateOrCreate decides between the
 * create and update role, and the reported action, by whether the category already exists.
 * Deletion is refused while any PLU still references the category, which is checked by counting
 * PLUs through the PLU repository.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using CyroRex.Data.Querying;
using CyroRex.Data.Storage.Exceptions;
using CyroRex.NData.Extensions;
using CyroRex.Portos.Core.Events;
using CyroRex.Portos.Core.Extensions;
using CyroRex.Portos.Core.Interfaces;
using CyroRex.Portos.Core.Interfaces.Events;
using CyroRex.Portos.Core.Interfaces.Repositories;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.Portos.Core.Resources;
using CyroRex.Validation.Extensions;

using Messages = CyroRex.Portos.Core.Resources.Messages;

namespace CyroRex.Portos.Core.Services
{
    public sealed class VatService : NotificationServiceBase, IVatService
    {
        private readonly IVatRepository vats;
        private readonly IPluRepository plus;

        public VatService(
            IEventAggregator eventAggregator,
            INotificationService notificationService,
            IVatRepository vats,
            IPluRepository plus)
            : base(eventAggregator, notificationService)
        {
            this.vats = vats ?? throw new ArgumentNullException(nameof(vats));
            this.plus = plus ?? throw new ArgumentNullException(nameof(plus));
        }

        public IQueryable<Vat> GetAll(PortosPrincipal user)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            // The repository itself is returned as the query source, so filtering composed by the
            // caller runs against it.
            return vats;
        }

        public Task<Vat[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return vats.GetAll(cancellationToken);
        }

        public Task<IQueryResult<Vat>> GetAll(PortosPrincipal user, VatQuery query, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return vats.GetAll(query, cancellationToken);
        }


        public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return vats.Count(cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, VatQueryFilter filter, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return vats.Count(filter, cancellationToken);
        }

        public Task<Vat> GetByCategory(PortosPrincipal user, VatCategory category, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return vats.GetByCategory(category, cancellationToken);
        }


        public async Task<Vat> Create(PortosPrincipal user, Vat vat, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            if (vat == null)
                throw new ArgumentNullException(nameof(vat));

            // Here the role is checked before validation, unlike UpdateOrCreate, which must first
            // know whether the category exists.
            user.RequireRole(Roles.VatCreate);

            vat.ValidateAndThrow();

            try
            {
                vat = await vats.Create(vat, cancellationToken);
            }
            catch (StorageDuplicateKeyException e)
            {
                throw e.ToValidationException();
            }

            RaiseResourceCreatedEvent(user, vat);
            await NotificationService.RaiseResourceCreatedAsync(user, vat, cancellationToken);

            return vat;
        }

        public async Task<Vat> UpdateOrCreate(PortosPrincipal user, Vat vat, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            if (vat == null)
                throw new ArgumentNullException(nameof(vat));


            // Validation comes first so that the category used in the existence check below has
            // already passed entity validation.
            vat.ValidateAndThrow();

            // Whether the category exists decides both the required role and the reported action.
            // An existing category needs VatUpdate and reports Updated; a new one needs VatCreate
            // and reports Created.
            var vatExists = await vats.ExistsByCategory(vat.Category, cancellationToken);
            user.RequireRole(vatExists ? Roles.VatUpdate : Roles.VatCreate);

            try
            {
                vat = await vats.UpdateOrCreate(vat, cancellationToken);
            }
            catch (StorageDuplicateKeyException e)
            {
                throw e.ToValidationException();
            }

            // The action comes from the existence check made before saving, not from anything the
            // repository returns.
            var action = vatExists ? ResourceChangeAction.Updated : ResourceChangeAction.Created;
            this.RaiseResourceChangedEvent(user, action, vat);
            await NotificationService.RaiseResourceChangedAsync(user, action, vat, cancellationToken);

            return vat;
        }

        public async Task<Vat> DeleteByCategory(PortosPrincipal user, VatCategory category, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            // The role is required before the usage check, so callers without VatDelete never
            // trigger the PLU count.
            user.RequireRole(Roles.VatDelete);

            // Deletion throws InvalidOperationException, with the category formatted into the
            // message, whenever at least one PLU uses the category. Nothing is deleted in that
            // case.
            if (await IsVatInUse(category, cancellationToken))
                throw new InvalidOperationException(string.Format(Messages.UnableToDeleteVatInUseFormat, category));

            var vat = await vats.DeleteByCategory(category, cancellationToken);

            // A null result means no VAT had that category. No events are raised and null is
            // returned to the caller.
            if (vat != null)
            {
                RaiseResourceDeletedEvent(user, vat);
                await NotificationService.RaiseResourceDeletedAsync(user, vat, cancellationToken);
            }

            return vat;
        }

        /// <summary>
        /// Counts PLUs whose VAT category equals the given one. Any count above zero means the
        /// category is in use: for example, a count of 3 returns true and 0 returns false.
        /// Cancellation is checked before the filter is built.
        /// </summary>
        private async Task<bool> IsVatInUse(VatCategory category, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var filter = new PluQueryFilter();
            filter.VatCategory.Equal(category);
            var totalCount = await plus.Count(filter, cancellationToken);
            return totalCount > 0;
        }
    }
}
