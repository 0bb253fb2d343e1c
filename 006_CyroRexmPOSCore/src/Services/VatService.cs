/*
 * Manages VAT entries keyed by a byte category for signed-in principals. Reads pass straight to
 * the VAT repository after an authentication check and return Vat objects unchanged. Writes
 * require a role chosen by the operation, validate the Vat, and turn duplicate-key exceptions into
 * validation exceptions. A successful write then raises a local event and awaits a "vats"
 * notification. Before deleting a category, the service counts Plu entries for it through the Plu
 * repository and refuses if any exist.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Data.Exceptions;
using CyroRex.Data.Querying;
using CyroRex.NData.Extensions;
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
    public sealed class VatService : NotificationServiceBase, IVatService
    {
        private readonly IVatRepository vats;
        /// <summary>
        /// Read only by IsVatInUse, to count Plu entries that reference a category.
        /// </summary>
        private readonly IPluRepository plus;

        public VatService(IEventAggregator eventAggregator, INotificationService notificationService,
                          IVatRepository vats, IPluRepository plus)
           : base(eventAggregator, notificationService)
        {
            this.vats = vats ?? throw new ArgumentNullException(nameof(vats));

            this.plus = plus ?? throw new ArgumentNullException(nameof(plus));
        }

        public IQueryable<Vat> GetAll(PortosPrincipal user)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            // The repository itself is returned as the queryable, with no projection, so caller
            // queries run directly against it.
            return vats;
        }

        public Task<Vat[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return vats.GetAll(cancellationToken);
        }

        public Task<IQueryResult<Vat>> GetAll(PortosPrincipal user, VatQuery query, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            // The query is passed to the repository unchanged.
            return vats.GetAll(query, cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return vats.Count(cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, VatQueryFilter filter, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return vats.Count(filter, cancellationToken);
        }

        public Task<Vat> GetByCategory(PortosPrincipal user, byte category, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return vats.GetByCategory(category, cancellationToken);
        }

        public async Task<Vat> Create(PortosPrincipal user, Vat vat, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (vat is null)
            {
                throw new ArgumentNullException(nameof(vat));
            }

            // Here the role is checked before validation, so an unauthorized caller gets an
            // authorization failure even for an invalid Vat.
            user.RequireRole(Roles.VatCreate);

            vat.ValidateAndThrow();

            try
            {
                vat = await vats.Create(vat, cancellationToken);
            }
            catch (DuplicateKeyException ex)
            {
                throw ex.ToValidationException();
            }

            RaiseResourceCreatedEvent(user, vat);

            await NotificationService.RaiseResourceCreatedAsync(user, "vats", vat, cancellationToken);

            return vat;
        }

        public async Task<Vat> UpdateOrCreate(PortosPrincipal user, Vat vat, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (vat is null)
            {
                throw new ArgumentNullException(nameof(vat));
            }

            // Validation comes before the existence lookup, so an invalid Vat never reaches the
            // repository.
            vat.ValidateAndThrow();

            bool vatExists = await vats.ExistsByCategory(vat.Category, cancellationToken);

            // The role depends on the category: if category 3 already exists, VatUpdate is
            // required and the action below becomes Updated; otherwise VatCreate and Created.
            Roles roles = vatExists ? Roles.VatUpdate : Roles.VatCreate;
            user.RequireRole(roles);

            try
            {
                vat = await vats.UpdateOrCreate(vat, cancellationToken);
            }
            catch (DuplicateKeyException ex)
            {
                throw ex.ToValidationException();
            }

            // The action reflects the existence check made before the write, not anything returned
            // by the repository.
            var action = vatExists ? ResourceChangeAction.Updated : ResourceChangeAction.Created;

            RaiseResourceChangedEvent(user, action, vat);

            await NotificationService.RaiseResourceChangedAsync(user, "vats", action, vat, cancellationToken);

            return vat;
        }

        public async Task<Vat> DeleteByCategory(PortosPrincipal user, byte category, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            // The role is checked before the usage check, so a caller without VatDelete never
            // causes a Plu query.
            user.RequireRole(Roles.VatDelete);

            // throw exception when there are plus in use with the vat to remove
            if (await IsVatInUse(category, cancellationToken))
            {
                throw new InvalidOperationException(string.Format(Messages.UnableToDeleteVatInUseFormat, category));
            }

            // Null is returned when no VAT has this category.
            Vat vat = await vats.DeleteByCategory(category, cancellationToken);

            // raise delete event when exists
            if (vat != null)
            {
                RaiseResourceDeletedEvent(user, vat);

                await NotificationService.RaiseResourceDeletedAsync(user, "vats", vat, cancellationToken);
            }

            return vat;
        }

        private async Task<bool> IsVatInUse(byte category, CancellationToken cancellationToken)
        {
            // A token that is already cancelled stops the check before any filter is built or the
            // Plu repository is queried.
            cancellationToken.ThrowIfCancellationRequested();

            PluQueryFilter filter = new PluQueryFilter();

            // The filter matches only Plu entries whose VAT category equals the one being deleted.
            filter.VatCategory.Equal(category);

            long count = await plus.Count(filter, cancellationToken);

            // A single matching Plu is enough to mark the category as in use.
            return count > 0;
        }
    }
}
