/*
 * Maps between the remote tickets API and local `Ticket` models, and reports ticket changes
 * through the base class's `OnDataChanged`. Single-ticket reads, writes and deletes go through
 * base methods (`GetAllAsync`, `GetByIdAsync`, `UpdateOrCreateAsync`, `DeleteByIdAsync`), each
 * given a private delegate that makes the API call and converts the DTOs. Batch updates and
 * closing call the API directly and then report the change themselves. API validation errors are
 * rethrown as the exception returned by `FlattenMessage`.
 */
using System.Net;
using CyroRex.Data.Extensions;
using CyroRex.Data.Querying;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using CyroRex.Portos.ApiClient;
using CyroRex.Portos.ApiClient.Exceptions;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Events;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.POS.Modules.Api.Services.Data.Builders;
using CyroRex.Portos.POS.Modules.Api.Services.Data.Extensions;
using Prism.Events;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data;

internal sealed class TicketManager : ManagerBase<Ticket>, ITicketManager
{
    private readonly IPortosClient portosClient;

    public TicketManager(
        IPortosClient portosClient,
        CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication.IAuthManager authManager,
        CyroRex.PrismWpfApp.Modules.PortosApi.Services.Notifications.IResourceNotificationClient notificationClient,
        IEventAggregator eventAggregator,
        Microsoft.Extensions.Logging.ILoggerFactory loggerFactory)
        : base(CreateNotificationDataStoreOptions(), notificationClient, authManager, eventAggregator, loggerFactory)
    {
        // The client is checked here so that a missing dependency fails at construction, since
        // every API method uses it.
        this.portosClient = portosClient ?? throw new ArgumentNullException(nameof(portosClient));
    }

    private static NotificationDataStoreOptions CreateNotificationDataStoreOptions()
    {
        // The "tickets" name goes into the options passed to the base constructor.
        return new NotificationDataStoreOptions("tickets");
    }

    public Task<IQueryResult<Ticket>> GetAllAsync(TicketQuery query, CancellationToken cancellationToken)
    {
        return GetAllAsync(query, GetAllAsyncDelegate, cancellationToken);
    }

    /// <summary>
    /// The base `GetAllAsync` invokes this delegate. It converts each returned DTO with `ToModel`
    /// and wraps the items together with the original query.
    /// </summary>
    private async Task<QueryResult<Ticket>> GetAllAsyncDelegate(TicketQuery query, CancellationToken cancellationToken)
    {
        return (await portosClient.GetTicketsApi()
               .GetAllAsync(query, cancellationToken)
               .ConfigureAwait(false))
            .ToQueryResult(query, i => i.ToModel());
    }

    public Task<Ticket?> GetAsync(string ticketId, CancellationToken cancellationToken)
    {
        return GetByIdAsync(ticketId, GetAsyncDelegate, cancellationToken);
    }

    private async Task<Ticket?> GetAsyncDelegate(string id, CancellationToken cancellationToken)
    {
        // Blank ids are rejected before any request is made.
        if (string.IsNullOrWhiteSpace(id))
        {
            throw new ArgumentException($"'{nameof(id)}' cannot be null or whitespace", nameof(id));
        }

        TicketDto dto = await portosClient
                .GetTicketsApi()
                .GetAsync(id, cancellationToken)
                .ConfigureAwait(false);

        return dto.ToModel();
    }

    public Task<Ticket> UpdateOrCreateAsync(Ticket ticket, CancellationToken cancellationToken)
    {
        return UpdateOrCreateAsync(ticket, UpdateOrCreateAsyncDelegate, cancellationToken);
    }

    private async Task<Ticket> UpdateOrCreateAsyncDelegate(Ticket? model, CancellationToken cancellationToken)
    {
        if (model is null)
        {
            throw new ArgumentNullException(nameof(model));
        }

        // A null id selects `CreateAsync`, and any other id selects `UpdateAsync`. For example, id
        // "42" becomes `UpdateAsync("42", dto, ...)`.
        string? id = model.GetId();
        TicketDto dto = TicketDto.Create(model);
        TicketApiClient ticketsApi = portosClient.GetTicketsApi();
        Task<TicketDto> task = id is null
            ? ticketsApi.CreateAsync(dto, cancellationToken)
            : ticketsApi.UpdateAsync(id, dto, cancellationToken);

        // Only validation failures are caught; any other API error propagates unchanged.
        try
        {
            TicketDto updated = await task.ConfigureAwait(false);
            return updated.ToModel();
        }
        catch (ApiValidationResponseException ex)
        {
            throw ex.FlattenMessage();
        }
    }

    public async Task<Ticket[]> UpdateOrCreateAsync(Ticket[] tickets, TicketsUpdateAction action, CancellationToken cancellationToken)
    {
        if (tickets is null)
        {
            throw new ArgumentNullException(nameof(tickets));
        }

        // The input count is kept to check the response length after the call.
        int count = tickets.Length;
        if (count == 0)
        {
            throw new ArgumentException("No tickets provided to batch update.", nameof(tickets));
        }

        // Cancellation is checked before validation and DTO conversion.
        cancellationToken.ThrowIfCancellationRequested();

        // Every ticket is validated locally first, so a single invalid ticket stops the whole
        // batch before any request is sent.
        foreach (Ticket ticket in tickets)
        {
            ticket.ValidateAndThrow();
        }

        TicketDto[] dtos = tickets.Select(TicketDto.Create).ToArray();
        TicketApiClient ticketsApi = portosClient.GetTicketsApi();
        TicketDto[] updatedDtos;

        try
        {
            updatedDtos = await ticketsApi.UpdateAsync(dtos, action, cancellationToken)
                .ConfigureAwait(false);
        }
        catch (ApiValidationResponseException ex)
        {
            throw ex.FlattenMessage();
        }

        Ticket[] updated = updatedDtos.Select(i => i.ToModel()).ToArray();
        // The response must contain exactly one ticket per input, because results are paired with
        // inputs by index below.
        if (updated.Length != count)
        {
            throw new InvalidOperationException($"Ticket batch update of {count} ticket(s) returned {updated.Length} ticket(s).");
        }

        var builder = new CollectionPatchBuilder<Ticket>();
        // Whether an entry counts as created or updated is decided by the local input at the same
        // index. This relies on the response preserving the input order.
        for (int i = 0; i < count; i++)
        {
            Ticket local = tickets[i];
            // The patch receives `DeepClone` results, not the instances returned to the caller.
            Ticket source = updated[i].DeepClone();
            if (local.IsNew())
            {
                builder.AddCreated(source);
            }
            else
            {
                builder.AddUpdated(source);
            }
        }

        var patch = builder.Build();
        // The whole batch is reported as a single patch.
        OnDataChanged(patch);

        return updated;
    }

    public Task<Ticket?> DeleteAsync(string ticketId, CancellationToken cancellationToken)
    {
        return DeleteByIdAsync(ticketId, DeleteAsyncDelegate, cancellationToken);
    }

    /// <summary>
    /// The base `DeleteByIdAsync` invokes this delegate. It returns the deleted ticket as a model,
    /// or null when it is absent.
    /// </summary>
    private async Task<Ticket?> DeleteAsyncDelegate(string key, CancellationToken cancellationToken)
    {
        if (string.IsNullOrWhiteSpace(key))
        {
            throw new ArgumentException($"'{nameof(key)}' cannot be null or whitespace", nameof(key));
        }

        try
        {
            TicketDto removedDto = await portosClient
                .GetTicketsApi()
                .DeleteAsync(key, cancellationToken)
                .ConfigureAwait(false);

            return removedDto.ToModel();
        }
        catch (ApiResponseException ex) when (ex.HttpResponseMessage.StatusCode == HttpStatusCode.NotFound)
        {
            return null;
        }
    }

    public async Task<Ticket> CloseAsync(string ticketId, TicketCloseContext context, CancellationToken cancellationToken)
    {
        if (string.IsNullOrWhiteSpace(ticketId))
        {
            throw new ArgumentException($"'{nameof(ticketId)}' cannot be null or whitespace.", nameof(ticketId));
        }

        if (context is null)
        {
            throw new ArgumentNullException(nameof(context));
        }

        // A closing request needs a non-blank fiscal name in the context.
        if (string.IsNullOrWhiteSpace(context.Fiscal.Name))
        {
            throw new ArgumentException("No fiscal name provided for ticket closing.", nameof(context));
        }

        TicketApiClient ticketClient = portosClient.GetTicketsApi();
        TicketDto dto;

        try
        {
            dto = await ticketClient.CloseAsync(ticketId, context, cancellationToken)
                .ConfigureAwait(false);
        }
        catch (ApiValidationResponseException e)
        {
            throw e.FlattenMessage();
        }

        Ticket model = dto.ToModel();
        // Closing is reported as an update carrying the ticket state returned by the server.
        OnDataChanged(ResourceChangeAction.Updated, model);
        return model;
    }

    public async Task<Ticket> UpdateOrCreateAndCloseAsync(Ticket ticket, TicketCloseContext context, CancellationToken cancellationToken)
    {
        if (ticket is null)
        {
            throw new ArgumentNullException(nameof(ticket));
        }

        Ticket updated = await UpdateOrCreateAsync(ticket, cancellationToken)
            .ConfigureAwait(false);

        // The close uses the id of the saved ticket, so a newly created ticket is closed under the
        // id the server returned.
        return await CloseAsync(updated.Id, context, cancellationToken)
            .ConfigureAwait(false);
    }

    public Task PrintPreliminaryTicketAsync(string ticketId, string orderEndpointName, CancellationToken cancellationToken)
    {
        if (string.IsNullOrWhiteSpace(ticketId))
        {
            throw new ArgumentException($"Invalid ticket id.", nameof(ticketId));
        }

        if (string.IsNullOrWhiteSpace(orderEndpointName))
        {
            throw new ArgumentException($"Invalid order endpoint name.", nameof(orderEndpointName));
        }

        // The endpoint name is wrapped into a context and passed to the overload below.
        var context = new PrintPreliminaryTicketContext
        {
            OrderEndpointName = orderEndpointName,
        };

        return PrintPreliminaryTicketAsync(ticketId, context, cancellationToken);
    }

    public Task PrintPreliminaryTicketAsync(string ticketId, PrintPreliminaryTicketContext context,
        CancellationToken cancellationToken)
    {
        // This overload forwards to the API without validating its arguments.
        return portosClient.GetTicketsApi()
            .PrintPreliminaryTicketAsync(ticketId, context, cancellationToken);
    }
}
