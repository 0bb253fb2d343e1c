using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Common.Extensions;
using CyroRex.Data.Exceptions;
using CyroRex.mPOS.Core.Events;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Interfaces.Events;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.mPOS.Core.Resources;
using CyroRex.NData.Extensions;
using CyroRex.Validation.Extensions;

namespace CyroRex.mPOS.Core.Services
{
    /// <summary>
    /// Service that will contain all business logic and rules
    /// associated with Stock.
    /// </summary>
    /// <seealso cref="CyroRex.mPOS.Core.Services.NotificationServiceBase" />
    /// <seealso cref="CyroRex.mPOS.Core.Interfaces.IStockService" />
    public class StockService : NotificationServiceBase, IStockService
    {
        /// <summary>
        /// Used only to check whether any PLU still refers to a stock before it may be deleted.
        /// </summary>
        private readonly IStockRepository stocks;
        private readonly IPluRepository plus;
        

        /// <summary>
        /// Initializes a new instance of the <see cref="StockService" /> class.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="notificationService">The notification service.</param>
        /// <param name="stocks">The stocks.</param>
        /// <param name="plus">The plus.</param>
        /// <exception cref="ArgumentNullException">
        /// stocks
        /// or
        /// plus
        /// </exception>
        public StockService(IEventAggregator eventAggregator, INotificationService notificationService, IStockRepository stocks, IPluRepository plus)
            : base(eventAggregator, notificationService)
        {
            this.stocks = stocks ?? throw new ArgumentNullException(nameof(stocks));
            this.plus = plus ?? throw new ArgumentNullException(nameof(plus));
        }

        /// <summary>
        /// Gets a queryable collection of stocks.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <returns>
        /// The collection.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// When <paramref name="user"/> is null.
        /// </exception>
        /// <exception cref="PrincipalAuthenticationException">When <paramref name="user"/> is not authenticated.</exception>
        public IQueryable<Models.Stock> GetAll(PortosPrincipal user)
        {
            // Every read method checks for a null user first and then requires authentication
            // only, with no role. Listing and counting stocks is open to any signed-in user.
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();
            
            // Hands out the repository itself as the query source, so filtering and paging are
            // composed by the caller on top of it.
            return stocks;
        }


        /// <summary>
        /// Gets all stock elements in the data store.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The stocks.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// When <paramref name="user"/> is null.
        /// </exception>
        /// <exception cref="PrincipalAuthenticationException">When <paramref name="user"/> is not authenticated.</exception>
        public Task<Models.Stock[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return stocks.GetAll(cancellationToken);
        }

        /// <summary>
        /// Gets all stocks matching the specified <paramref name="query"/>.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// Found Stocks.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// When <paramref name="user"/> is null.
        /// </exception>
        /// <exception cref="PrincipalAuthenticationException">When <paramref name="user"/> is not authenticated.</exception>
        public Task<Data.Querying.IQueryResult<Models.Stock>> GetAll(PortosPrincipal user, StockQuery query, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return stocks.GetAll(query, cancellationToken);
        }

        /// <summary>
        /// Gets the total items count.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The total count.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// When <paramref name="user"/> is null.
        /// </exception>
        /// <exception cref="PrincipalAuthenticationException">When <paramref name="user"/> is not authenticated.</exception>
        public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return stocks.Count(cancellationToken);
        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="filter">The filter.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Filtered count of stocks.</returns>
        /// <exception cref="ArgumentNullException">
        /// When <paramref name="user"/> is null.
        /// </exception>
        /// <exception cref="PrincipalAuthenticationException">When <paramref name="user"/> is not authenticated.</exception>
        public Task<long> Count(PortosPrincipal user, StockQueryFilter filter, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return stocks.Count(filter, cancellationToken);
        }

        /// <summary>
        /// Gets the stock by name.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="stockName">Name of the stock.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Found Stock.</returns>
        /// <exception cref="ArgumentNullException">
        /// When <paramref name="user"/> is null.
        /// </exception>
        /// <exception cref="ArgumentException">when <paramref name="stockName"/> is null or empty.</exception>
        /// <exception cref="PrincipalAuthenticationException">When <paramref name="user"/> is not authenticated.</exception>
        public Task<Models.Stock> GetByName(PortosPrincipal user, string stockName, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            // A null or empty name is rejected before the authentication check, so the caller gets
            // an ArgumentException even when unauthenticated.
            if (string.IsNullOrEmpty(stockName))
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(stockName));

            user.RequireAuthentication();

            return stocks.GetByName(stockName, cancellationToken);
        }

        /// <summary>
        /// Creates the specified stock.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="stock">The <see cref="Models.Stock"/>.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The created Stock.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// When <paramref name="user"/> is null.
        /// or
        /// When <paramref name="stock"/> is null.
        /// </exception>
        /// <exception cref="ValidationException">
        /// When <paramref name="stock"/> fails validation.
        /// </exception>
        /// <exception cref="PrincipalAuthorizationException">When <paramref name="user" /> does not have required role or permission.</exception>
        /// <exception cref="PrincipalAuthenticationException">When <paramref name="user"/> is not authenticated.</exception>
        public async Task<Models.Stock> Create(PortosPrincipal user, Models.Stock stock, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            if (stock == null)
                throw new ArgumentNullException(nameof(stock));

            // The role is checked before validation, so a user without the create role learns
            // nothing about whether the stock would be valid.
            user.RequireRole(Roles.StockCreate);

            stock.ValidateAndThrow();

            try
            {
                // The stored instance returned by the repository replaces the argument, so the
                // events below carry what was actually saved.
                stock = await stocks.Create(stock, cancellationToken);
            }
            catch (DuplicateKeyException e)
            {
                // A duplicate key is reported to the caller as a validation failure, the same
                // shape as a rule failure from ValidateAndThrow.
                throw e.ToValidationException();
            }

            // The local event is raised before the awaited notification. If the notification
            // throws, the stock is already saved and the local event already raised.
            RaiseResourceCreatedEvent(user, stock);

            await NotificationService.RaiseResourceCreatedAsync(user, "stocks", stock, cancellationToken);

            return stock;
        }

        /// <summary>
        /// Updates or creates the specified stock.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="stock">The <see cref="Models.Stock"/>.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The saved Stock.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// When <paramref name="user"/> is null.
        /// or
        /// When <paramref name="stock"/> is null.
        /// </exception>
        /// <exception cref="ValidationException">
        /// When <paramref name="stock"/> fails validation.
        /// </exception>
        /// <exception cref="PrincipalAuthorizationException">When <paramref name="user" /> does not have required role or permission.</exception>
        /// <exception cref="PrincipalAuthenticationException">When <paramref name="user"/> is not authenticated.</exception>
        public async Task<Models.Stock> UpdateOrCreate(PortosPrincipal user, Models.Stock stock, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            if (stock == null)
                throw new ArgumentNullException(nameof(stock));

            // Unlike Create, validation runs before the role check here, because the role can only
            // be chosen after the name lookup below.
            stock.ValidateAndThrow();

            // Existence is decided by name, so the name acts as the stock's identity for choosing
            // between edit and create.
            var existingStock = await stocks.GetByName(stock.Name, cancellationToken);
            var stockExists = !(existingStock is null);

            // An existing stock needs the edit role and a new one the create role. A user holding
            // only one of them can save only that kind of change.
            var role = stockExists ? Roles.StockUpdate : Roles.StockCreate;

            user.RequireRole(role);
            
            try
            {
                stock = await stocks.UpdateOrCreate(stock, cancellationToken);
            }
            catch(DuplicateKeyException e)
            {
                throw e.ToValidationException();
            }

            // The reported action comes from the lookup made before saving, not from the
            // repository's result.
            var resourceAction = stockExists ? ResourceChangeAction.Updated : ResourceChangeAction.Created;

            RaiseResourceChangedEvent(user, resourceAction, stock);

            await NotificationService.RaiseResourceChangedAsync(user, "stocks", resourceAction, stock, cancellationToken);

            return stock;
        }

        /// <summary>
        /// Deletes the stock with the specified <paramref name="stockName"/>.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="stockName">Name of the stock.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Deleted stock or null when Stock does not exist.</returns>
        /// <exception cref="ArgumentNullException">
        /// When <paramref name="user"/> is null.
        /// </exception>
        /// <exception cref="InvalidOperationException">When stock being deleted is in use.</exception>
        /// <exception cref="ArgumentException">When <paramref name="stockName"/> is empty.</exception>
        /// <exception cref="PrincipalAuthorizationException">When <paramref name="user" /> does not have required role or permission.</exception>
        /// <exception cref="PrincipalAuthenticationException">When <paramref name="user"/> is not authenticated.</exception>
        public async Task<Models.Stock> DeleteByName(PortosPrincipal user, string stockName, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            // Empty names fail here, before any role check or data access.
            if (string.IsNullOrEmpty(stockName))
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(stockName));

            user.RequireRole(Roles.StockDelete);

            Models.Stock stock = null;
            // A stock that does not exist is not an error: stock stays null, no events are raised
            // and null is returned.
            if (await stocks.ExistsByName(stockName, cancellationToken))
            {
                // A stock that any PLU still refers to must not be deleted. The caller gets
                // InvalidOperationException and nothing is removed.
                var isInUse = await IsStockInUse(stockName, cancellationToken);
                if (!isInUse)
                {
                    stock = await stocks.DeleteByName(stockName, cancellationToken);
                }
                else
                {
                    throw new InvalidOperationException(Messages.StockMustBeEmptyToDelete);
                }
            }

            // The repository may still return null, for example if the stock disappeared after the
            // existence check. In that case no delete events are raised.
            if (stock is object)
            {
                RaiseResourceDeletedEvent(user, stock);

                await NotificationService.RaiseResourceDeletedAsync(user, "stocks", stock, cancellationToken);
            }

            return stock;
        }

        /// <summary>
        /// A stock counts as in use when at least one PLU has exactly this stock name. The
        /// comparison is on the name, not on an identifier.
        /// </summary>
        private async Task<bool> IsStockInUse(string stockName, CancellationToken cancellationToken)
        {
            // Stops before building the query if the operation was already cancelled.
            cancellationToken.ThrowIfCancellationRequested();
            var pluFilter = new PluQueryFilter();
            pluFilter.StockName.Equal(stockName);
            return await plus.Count(pluFilter, cancellationToken) > 0;
        }
    }
}
