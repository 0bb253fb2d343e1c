/*
 * Declares the service contracts of the core layer: one interface per model type, each with read,
 * count, single lookup, create, update-or-create and delete operations, plus a resource locker, a
 * stock quantity updater and a formatted number provider. Most operations take a PortosPrincipal
 * as their first argument, so the acting user travels with each call; the locker, the stock
 * quantity updater, the number provider and GetOrCreateVirtualUser do not. Reads come in three
 * forms: a composable IQueryable, a materialised array, and a query object that returns an
 * IQueryResult. Asynchronous members accept a CancellationToken, while the IQueryable overloads
 * are synchronous.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Data;
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Deltas;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Core.Models.Security;

namespace CyroRex.Portos.Core.Services
{
    /// <summary>
    /// Contract for Plu records, looked up by identifier rather than by name. Get has two
    /// overloads, one taking a typed PluId and one a string, while Delete accepts only the string
    /// form.
    /// </summary>
    public interface IPluService
    {
        /// <summary>
        /// Returns an IQueryable rather than a Task, so it takes no cancellation token; filters
        /// composed onto it run only when the caller enumerates the query.
        /// </summary>
        IQueryable<Plu> GetAll(PortosPrincipal user);
        Task<Plu[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken);
        /// <summary>
        /// The query overload returns an IQueryResult wrapper instead of a bare array, so results
        /// of a PluQuery come back in the data layer's query result type.
        /// </summary>
        Task<IQueryResult<Plu>> GetAll(PortosPrincipal user, PluQuery query, CancellationToken cancellationToken);
        Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken);
        /// <summary>
        /// Counts are long, so totals beyond the int range still fit. This overload takes a
        /// PluQueryFilter rather than a full PluQuery.
        /// </summary>
        Task<long> Count(PortosPrincipal user, PluQueryFilter filter, CancellationToken cancellationToken);
        Task<Plu> Get(PortosPrincipal user, PluId id, CancellationToken cancellationToken);
        Task<Plu> Get(PortosPrincipal user, string id, CancellationToken cancellationToken);
        Task<Plu> Create(PortosPrincipal user, Plu plu, CancellationToken cancellationToken);
        /// <summary>
        /// Create and UpdateOrCreate both accept and return a complete Plu. The contract itself
        /// sets no rule for when a record already exists, so that behaviour belongs to each
        /// implementation.
        /// </summary>
        Task<Plu> UpdateOrCreate(PortosPrincipal user, Plu plu, CancellationToken cancellationToken);
        /// <summary>
        /// Delete returns Task&lt;Plu&gt; instead of a plain Task, so the caller receives a Plu
        /// object from the removal call.
        /// </summary>
        Task<Plu> Delete(PortosPrincipal user, string id, CancellationToken cancellationToken);
    }

    /// <summary>
    /// Acquires locks on models and hands each back as an IDisposable handle that the caller
    /// disposes when done. The target can be named in three ways: by a model instance, by a TModel
    /// type argument with a raw id, or by a runtime Type with a raw id. Each of these forms has a
    /// single and an All variant, and each variant comes with and without a timeout.
    /// </summary>
    public interface IResourceLocker
    {
        Task<IDisposable> LockAsync<TKey>(Data.IModel<TKey> resource, CancellationToken cancellationToken);
        /// <summary>
        /// Adds an int limit in milliseconds to the same request; the overload without it takes
        /// only the cancellation token.
        /// </summary>
        Task<IDisposable> LockAsync<TKey>(Data.IModel<TKey> resource, int millisecondsTimeout, CancellationToken cancellationToken);
        /// <summary>
        /// Takes an array of resources but still returns one IDisposable, so the whole set is
        /// released through a single handle.
        /// </summary>
        Task<IDisposable> LockAllAsync<TKey>(Data.IModel<TKey>[] resources, CancellationToken cancellationToken);
        Task<IDisposable> LockAllAsync<TKey>(Data.IModel<TKey>[] resources, int millisecondsTimeout, CancellationToken cancellationToken);
        /// <summary>
        /// Names the resource by model type and an untyped id instead of an instance. The TModel :
        /// IModel constraint restricts only the type argument; the id is passed as object with no
        /// compile-time key type.
        /// </summary>
        Task<IDisposable> LockAsync<TModel>(object id, CancellationToken cancellationToken) where TModel : IModel;
        Task<IDisposable> LockAsync<TModel>(object id, int millisecondsTimeout, CancellationToken cancellationToken) where TModel : IModel;
        Task<IDisposable> LockAllAsync<TModel>(object[] ids, CancellationToken cancellationToken) where TModel : IModel;
        Task<IDisposable> LockAllAsync<TModel>(object[] ids, int millisecondsTimeout, CancellationToken cancellationToken) where TModel : IModel;
        /// <summary>
        /// Runtime Type form for callers that know the model type only as a value, so neither the
        /// type nor the id is checked at compile time.
        /// </summary>
        Task<IDisposable> LockAsync(Type modelType, object id, CancellationToken cancellationToken);
        Task<IDisposable> LockAsync(Type modelType, object id, int millisecondsTimeout, CancellationToken cancellationToken);
        Task<IDisposable> LockAllAsync(Type modelType, object[] ids, CancellationToken cancellationToken);
        Task<IDisposable> LockAllAsync(Type modelType, object[] ids, int millisecondsTimeout, CancellationToken cancellationToken);
    }

    /// <summary>
    /// Contract for roles, which are looked up and deleted by a name string rather than by an id.
    /// </summary>
    public interface IRoleService
    {
        IQueryable<Role> GetAll(PortosPrincipal user);
        Task<Role[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken);
        Task<IQueryResult<Role>> GetAll(PortosPrincipal user, RoleQuery query, CancellationToken cancellationToken);
        Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken);
        Task<long> Count(PortosPrincipal user, RoleQueryFilter filter, CancellationToken cancellationToken);
        Task<Role> GetByName(PortosPrincipal user, string roleName, CancellationToken cancellationToken);
        Task<Role> UpdateOrCreate(PortosPrincipal user, Role role, CancellationToken cancellationToken);
        Task<Role> Create(PortosPrincipal user, Role role, CancellationToken cancellationToken);
        Task<Role> DeleteByName(PortosPrincipal user, string roleName, CancellationToken cancellationToken);
    }

    /// <summary>
    /// Takes no PortosPrincipal, unlike the entity services. It receives a StockTransferDelta and
    /// yields an array of Plu.
    /// </summary>
    public interface IStockQuantityUpdateService
    {
        Task<Plu[]> ApplyAsync(StockTransferDelta stockTransferDelta, CancellationToken cancellationToken);
    }

    /// <summary>
    /// Contract for stocks, keyed by a stock name string for lookup and deletion.
    /// </summary>
    public interface IStockService
    {
        IQueryable<Stock> GetAll(PortosPrincipal user);
        Task<Stock[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken);
        Task<IQueryResult<Stock>> GetAll(PortosPrincipal user, StockQuery query, CancellationToken cancellationToken);
        Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken);
        Task<long> Count(PortosPrincipal user, StockQueryFilter filter, CancellationToken cancellationToken);
        Task<Stock> GetByName(PortosPrincipal user, string stockName, CancellationToken cancellationToken);
        Task<Stock> Create(PortosPrincipal user, Stock stock, CancellationToken cancellationToken);
        Task<Stock> UpdateOrCreate(PortosPrincipal user, Stock stock, CancellationToken cancellationToken);
        Task<Stock> DeleteByName(PortosPrincipal user, string stockName, CancellationToken cancellationToken);
    }

    /// <summary>
    /// Contract for stock takings, keyed by a string identifier for lookup and deletion.
    /// </summary>
    public interface IStockTakingService
    {
        IQueryable<StockTaking> GetAll(PortosPrincipal user);
        Task<StockTaking[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken);
        Task<IQueryResult<StockTaking>> GetAll(PortosPrincipal user, StockTakingQuery query, CancellationToken cancellationToken);
        Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken);
        Task<long> Count(PortosPrincipal user, StockTakingQueryFilter filter, CancellationToken cancellationToken);
        Task<StockTaking> Get(PortosPrincipal user, string stockTakingId, CancellationToken cancellationToken);
        Task<StockTaking> Create(PortosPrincipal user, StockTaking stockTaking, CancellationToken cancellationToken);
        Task<StockTaking> UpdateOrCreate(PortosPrincipal user, StockTaking stockTaking, CancellationToken cancellationToken);
        Task<StockTaking> Delete(PortosPrincipal user, string stockTakingId, CancellationToken cancellationToken);
    }

    /// <summary>
    /// Synchronous and without a principal or cancellation token: it builds a string from a format
    /// string and a context object.
    /// </summary>
    public interface IStockTransferFormattedNumberProvider
    {
        string CreateFormattedNumber(string format, StockTransferFormattedNumberProviderContext context);
    }

    /// <summary>
    /// Contract for numbering records. Besides the lookup by string id, a second Get overload takes
    /// a StockTransferType, so a record can also be reached by transfer type.
    /// </summary>
    public interface IStockTransferNumberingService
    {
        IQueryable<StockTransferNumbering> GetAll(PortosPrincipal user);
        Task<StockTransferNumbering[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken);
        Task<IQueryResult<StockTransferNumbering>> GetAll(PortosPrincipal user, StockTransferNumberingQuery query, CancellationToken cancellationToken);
        Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken);
        Task<long> Count(PortosPrincipal user, StockTransferNumberingQueryFilter filter, CancellationToken cancellationToken);
        Task<StockTransferNumbering> Get(PortosPrincipal user, string id, CancellationToken cancellationToken);
        Task<StockTransferNumbering> Get(PortosPrincipal user, StockTransferType type, CancellationToken cancellationToken);
        Task<StockTransferNumbering> Create(PortosPrincipal user, StockTransferNumbering stockTransferNumbering, CancellationToken cancellationToken);
        Task<StockTransferNumbering> UpdateOrCreate(PortosPrincipal user, StockTransferNumbering stockTransferNumbering, CancellationToken cancellationToken);
        Task<StockTransferNumbering> Delete(PortosPrincipal user, string id, CancellationToken cancellationToken);
    }

    /// <summary>
    /// Contract for stock transfers, keyed by a string identifier for lookup and deletion.
    /// </summary>
    public interface IStockTransferService
    {
        IQueryable<StockTransfer> GetAll(PortosPrincipal user);
        Task<StockTransfer[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken);
        Task<IQueryResult<StockTransfer>> GetAll(PortosPrincipal user, StockTransferQuery query, CancellationToken cancellationToken);
        Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken);
        Task<long> Count(PortosPrincipal user, StockTransferQueryFilter filter, CancellationToken cancellationToken);
        Task<StockTransfer> Get(PortosPrincipal user, string stockTransferId, CancellationToken cancellationToken);
        Task<StockTransfer> Create(PortosPrincipal user, StockTransfer stockTransfer, CancellationToken cancellationToken);
        Task<StockTransfer> UpdateOrCreate(PortosPrincipal user, StockTransfer stockTransfer, CancellationToken cancellationToken);
        Task<StockTransfer> Delete(PortosPrincipal user, string stockTransferId, CancellationToken cancellationToken);
    }

    /// <summary>
    /// The widest contract here. Besides the common members, it offers lookup by an external id, a
    /// batch update, separate Locked variants, Close and a preliminary print. Several parameters
    /// are named token instead of cancellationToken; both are ordinary cancellation tokens.
    /// </summary>
    public interface ITicketService
    {
        IQueryable<Ticket> GetAll(PortosPrincipal user);
        Task<Ticket[]> GetAll(PortosPrincipal user, CancellationToken token);
        Task<IQueryResult<Ticket>> GetAll(PortosPrincipal user, TicketQuery query, CancellationToken token);
        Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken);
        Task<long> Count(PortosPrincipal user, TicketQueryFilter filter, CancellationToken cancellationToken);
        Task<Ticket> Get(PortosPrincipal user, string id, CancellationToken token);
        /// <summary>
        /// A second lookup path, keyed by an external identifier string rather than by the record's
        /// own id.
        /// </summary>
        Task<Ticket> FindByExternalId(PortosPrincipal user, string externalId, CancellationToken token);
        Task<Ticket> Create(PortosPrincipal user, Ticket ticket, CancellationToken token);
        Task<Ticket> UpdateOrCreate(PortosPrincipal user, Ticket ticket, CancellationToken token);
        /// <summary>
        /// Batch overload that takes an array plus a TicketsUpdateAction and returns an array of
        /// Ticket.
        /// </summary>
        Task<Ticket[]> UpdateOrCreate(PortosPrincipal user, Ticket[] tickets, TicketsUpdateAction action, CancellationToken token);
        /// <summary>
        /// Separate Locked variants exist for the batch update, the single update and Close. In
        /// this batch variant the mode parameter is named updateMode rather than action.
        /// </summary>
        Task<Ticket[]> UpdateOrCreateLockedTickets(PortosPrincipal user, Ticket[] tickets, TicketsUpdateAction updateMode, CancellationToken cancellationToken);
        Task<Ticket> UpdateOrCreateLockedTicket(PortosPrincipal user, Ticket ticket, CancellationToken cancellationToken);
        Task<Ticket> Delete(PortosPrincipal user, string ticketId, CancellationToken token);
        /// <summary>
        /// Close takes a TicketCloseContext beside the id and returns the Ticket.
        /// </summary>
        Task<Ticket> Close(PortosPrincipal user, string ticketId, TicketCloseContext context, CancellationToken token);
        Task<Ticket> CloseLockedTicket(PortosPrincipal user, string ticketId, TicketCloseContext context, CancellationToken token);
        /// <summary>
        /// Returns a plain Task with no result; it is the only member in this interface whose task
        /// carries no value.
        /// </summary>
        Task PrintPreliminaryTicket(PortosPrincipal user, string ticketId, PrintPreliminaryTicketContext context, CancellationToken token);
    }

    /// <summary>
    /// Contract for user profiles. Create and UpdateOrCreate take a UserCreateUpdateContext instead
    /// of a UserProfile, so the input shape differs from the returned type.
    /// </summary>
    public interface IUserService
    {
        IQueryable<UserProfile> GetAll(PortosPrincipal user);
        Task<UserProfile[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken);
        Task<IQueryResult<UserProfile>> GetAll(PortosPrincipal user, UserProfileQuery query, CancellationToken token);
        Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken);
        Task<long> Count(PortosPrincipal user, UserProfileQueryFilter filter, CancellationToken cancellationToken);
        /// <summary>
        /// Takes no acting principal and returns a PortosPrincipal rather than a UserProfile, so
        /// its result can itself be passed as the user argument of the other methods.
        /// </summary>
        Task<PortosPrincipal> GetOrCreateVirtualUser(GetOrCreateVirtualUserInput input, CancellationToken cancellationToken);
        Task<UserProfile> Get(PortosPrincipal user, string id, CancellationToken cancellationToken);
        Task<UserProfile> UpdateOrCreate(PortosPrincipal user, UserCreateUpdateContext context, CancellationToken cancellationToken);
        Task<UserProfile> Create(PortosPrincipal user, UserCreateUpdateContext context, CancellationToken cancellationToken);
        Task<UserProfile> Delete(PortosPrincipal user, string id, CancellationToken cancellationToken);
    }

    /// <summary>
    /// Contract for VAT entries, keyed by VatCategory instead of a string for both lookup and
    /// deletion.
    /// </summary>
    public interface IVatService
    {
        IQueryable<Vat> GetAll(PortosPrincipal user);
        Task<Vat[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken);
        Task<IQueryResult<Vat>> GetAll(PortosPrincipal user, VatQuery query, CancellationToken cancellationToken);
        Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken);
        Task<long> Count(PortosPrincipal user, VatQueryFilter filter, CancellationToken cancellationToken);
        Task<Vat> GetByCategory(PortosPrincipal user, VatCategory category, CancellationToken cancellationToken);
        Task<Vat> UpdateOrCreate(PortosPrincipal user, Vat vat, CancellationToken cancellationToken);
        Task<Vat> Create(PortosPrincipal user, Vat vat, CancellationToken cancellationToken);
        Task<Vat> DeleteByCategory(PortosPrincipal user, VatCategory category, CancellationToken cancellationToken);
    }

    /// <summary>
    /// Contract for zones, keyed by a zone name string for lookup and deletion.
    /// </summary>
    public interface IZoneService
    {
        IQueryable<Zone> GetAll(PortosPrincipal user);
        Task<Zone[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken);
        Task<IQueryResult<Zone>> GetAll(PortosPrincipal user, ZoneQuery query, CancellationToken cancellationToken);
        Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken);
        Task<long> Count(PortosPrincipal user, ZoneQueryFilter filter, CancellationToken cancellationToken);
        Task<Zone> GetByName(PortosPrincipal user, string zoneName, CancellationToken cancellationToken);
        Task<Zone> UpdateOrCreate(PortosPrincipal user, Zone zone, CancellationToken cancellationToken);
        Task<Zone> Create(PortosPrincipal user, Zone zone, CancellationToken cancellationToken);
        Task<Zone> DeleteByName(PortosPrincipal user, string zoneName, CancellationToken cancellationToken);
    }
}
