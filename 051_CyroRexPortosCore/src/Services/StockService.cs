/*
 * Exposes stock records to authenticated callers and gates create, update and delete behind role
 * checks. Read methods check only that the user is authenticated and then hand the call to the
 * stock repository. Writes validate the stock, check the required role and call the repository,
 * converting a duplicate-key storage error with ToValidationException. After a successful write
 * they raise a local event and then await the matching notification. Deletion also asks the Plu
 * repository whether any Plu still names the stock, and refuses to remove one that is still
 * referenced.
 */
using CyroRex.Common.Extensions;
using CyroRex.Data.Querying;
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
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Core.Services
{
    public class StockService : NotificationServiceBase, IStockService
    {
        private readonly IStockRepository stocks;
        /// <summary>
        /// Used only to count Plu records that reference a stock before that stock is deleted.
        /// </summary>
        private readonly IPluRepository plus;

        public StockService(IEventAggregator eventAggregator,
            INotificationService notificationService,
            IStockRepository stocks, IPluRepository plus)
            : base(eventAggregator, notificationService)
        {
            this.stocks = stocks ?? throw new ArgumentNullException(nameof(stocks));
            this.plus = plus ?? throw new ArgumentNullException(nameof(plus));
        }

        /// <summary>
        /// The repository itself is returned as the query source, so no data is read here. The
        /// authentication check runs once, at this call, and not when the query is later
        /// enumerated.
        /// </summary>
        public IQueryable<Stock> GetAll(PortosPrincipal user)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));
            user.RequireAuthentication();

            return stocks;
        }

        public Task<Stock[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));
            user.RequireAuthentication();

            return stocks.GetAll(cancellationToken);
        }

        public Task<IQueryResult<Stock>> GetAll(PortosPrincipal user, StockQuery query, CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));
            user.RequireAuthentication();

            return stocks.GetAll(query, cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));
            user.RequireAuthentication();

            return stocks.Count(cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, StockQueryFilter filter, CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));
            user.RequireAuthentication();

            return stocks.Count(filter, cancellationToken);
        }

        public Task<Stock?> GetByName(PortosPrincipal user, string? stockName,
            CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));
            // An empty or null name is rejected before authentication is checked, so argument
            // errors surface ahead of authorization errors.
            if (stockName.IsNullOrEmpty()) throw new ArgumentException(ValidationMessages.NotEmpty, nameof(stockName));
            user.RequireAuthentication();

            return stocks.GetByName(stockName, cancellationToken);
        }

        public async Task<Stock> Create(PortosPrincipal user, Stock stock,
            CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));
            if (stock is null) throw new ArgumentNullException(nameof(stock));
            // The role is checked before validation, so a caller without StockCreate gets a role
            // failure even when the stock is invalid.
            user.RequireRole(Roles.StockCreate);

            stock.ValidateAndThrow();

            try
            {
                // The variable is replaced with the instance the repository returns, so the events
                // below carry the stored version rather than the caller's input.
                stock = await stocks.Create(stock, cancellationToken);
            }
            catch (Data.Storage.Exceptions.StorageDuplicateKeyException ex)
            {
                throw ex.ToValidationException();
            }

            // Both the local event and the notification come after the save succeeds, so a failed
            // save or a converted duplicate-key error raises neither.
            RaiseResourceCreatedEvent(user, stock);
            await NotificationService.RaiseResourceCreatedAsync(user, stock, cancellationToken);

            return stock;
        }

        public async Task<Stock> UpdateOrCreate(PortosPrincipal user, Stock stock,
            CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));
            if (stock is null) throw new ArgumentNullException(nameof(stock));

            // Validation runs before the lookup, because the lookup passes Name with the
            // null-forgiving operator.
            stock.ValidateAndThrow();

            var existingStock = await stocks.GetByName(stock.Name!, cancellationToken);

            var stockExists = existingStock != null;
            // The lookup decides both the role and the later change action. If the name is found,
            // StockUpdate is required and Updated is reported; if not, StockCreate and Created.
            var requiredRole = stockExists ? Roles.StockUpdate : Roles.StockCreate;

            user.RequireRole(requiredRole);

            try
            {
                stock = await stocks.UpdateOrCreate(stock, cancellationToken);
            }
            catch (Data.Storage.Exceptions.StorageDuplicateKeyException ex)
            {
                throw ex.ToValidationException();
            }

            // The action reuses the existence check made before the save rather than anything
            // returned by the repository.
            var changeAction = stockExists ? ResourceChangeAction.Updated : ResourceChangeAction.Created;

            RaiseResourceChangedEvent(user, changeAction, stock);
            await NotificationService.RaiseResourceChangedAsync(user, changeAction, stock, cancellationToken);

            return stock;
        }

        public async Task<Stock?> DeleteByName(PortosPrincipal user, string? stockName,
            CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));
            if (stockName.IsNullOrEmpty()) throw new ArgumentException(ValidationMessages.NotEmpty, nameof(stockName));
            user.RequireRole(Roles.StockDelete);

            // The variable stays null when no stock has this name, so deleting a missing stock
            // returns null, raises no events and throws nothing.
            Stock? stock = null;

            if (await stocks.ExistsByName(stockName, cancellationToken))
            {
                // A stock that is still referenced is never deleted; the caller gets an
                // InvalidOperationException instead.
                var isStockInUse = await IsStockInUse(stockName, cancellationToken);
                if (!isStockInUse)
                {
                    stock = await stocks.DeleteByName(stockName, cancellationToken);
                }
                else
                {
                    throw new InvalidOperationException(Messages.StockMustBeEmptyToDelete);
                }
            }

            if (stock != null)
            {
                RaiseResourceDeletedEvent(user, stock);
                await NotificationService.RaiseResourceDeletedAsync(user, stock, cancellationToken);
            }

            return stock;
        }

        /// <summary>
        /// Counts Plu records whose StockName equals the given name; any count above zero means the
        /// stock is in use. A cancelled token throws before the filter is built.
        /// </summary>
        private async Task<bool> IsStockInUse(string stockName, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var filter = new PluQueryFilter();
            filter.StockName.Equal(stockName!);

            return await plus.Count(filter, cancellationToken) > 0;
        }
    }
}
