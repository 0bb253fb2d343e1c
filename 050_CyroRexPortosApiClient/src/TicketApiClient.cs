/*
 * Wraps the ticket endpoints of the v2 API as typed calls. Each method checks its arguments,
 * builds a relative URL from the route templates, and creates a request on the shared
 * IPortosApiClient. It then marks the request for authorization, sends it, and checks the
 * response. None of the methods is async, so argument errors are thrown directly from the call,
 * before any Task is returned.
 */
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.ApiClient.Helpers;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;

namespace CyroRex.Portos.ApiClient;

public sealed class TicketApiClient
{
    /// <summary>
    /// Collection route, used for both listing and creating tickets.
    /// </summary>
    private const string apiTicketsUrl = "api/v2/tickets";
    /// <summary>
    /// The {id} placeholder is filled with the ticket id by ApiUrlHelper.GetResourceUrl.
    /// </summary>
    private const string apiTicketUrl = "api/v2/tickets/{id}";
    private const string apiTicketCloseUrl = "api/v2/tickets/{id}/close";
    private const string apiTicketPreliminaryUrl = "api/v2/tickets/{id}/print_preliminary_ticket";

    private readonly IPortosApiClient api;

    /// <summary>
    /// Internal, so instances are handed out by the surrounding client, which shares its request
    /// pipeline.
    /// </summary>
    internal TicketApiClient(IPortosApiClient api)
    {
        this.api = api ?? throw new ArgumentNullException(nameof(api));
    }

    /// <summary>
    /// Uses a default TicketQuery, which has no caller-set filters.
    /// </summary>
    public Task<QueryResultDto<TicketDto>> GetAllAsync(CancellationToken cancellationToken)
    {
        return GetAllAsync(new TicketQuery(), cancellationToken);
    }

    public Task<QueryResultDto<TicketDto>> GetAllAsync(TicketQuery query, CancellationToken cancellationToken)
    {
        if (query is null)
        {
            throw new ArgumentNullException(nameof(query));
        }

        // The query object is turned into the collection URL, for example with filter or paging
        // parameters.
        string url = ApiUrlHelper.GetResourcesUrl(apiTicketsUrl, query);

        // Every call follows the same chain: create the request, mark it authorized, send it
        // typed, then require response data and return it.
        return api.CreateGetRequest(url)
            .SetAuthorize()
            .SendAsync<QueryResultDto<TicketDto>>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    /// <summary>
    /// An empty or whitespace id is rejected by GetTicketUrl with an ArgumentException.
    /// </summary>
    public Task<TicketDto> GetAsync(string ticketId, CancellationToken cancellationToken)
    {
        string url = GetTicketUrl(ticketId);

        return api.CreateGetRequest(url)
            .SetAuthorize()
            .SendAsync<TicketDto>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    public Task<TicketDto> CreateAsync(TicketDto ticket, CancellationToken cancellationToken)
    {
        if (ticket is null)
        {
            throw new ArgumentNullException(nameof(ticket));
        }

        return api.CreatePostRequest(apiTicketsUrl, ticket)
            .SetAuthorize()
            .SendAsync<TicketDto>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    /// <summary>
    /// Only a successful status is required here, so no response body is read. The context is not
    /// null-checked before it is posted.
    /// </summary>
    public Task PrintPreliminaryTicketAsync(string ticketId, PrintPreliminaryTicketContext context, CancellationToken cancellationToken)
    {
        string url = GetPreliminaryTicketUrl(ticketId);

        return api.CreatePostRequest(url, context)
            .SetAuthorize()
            .SendAsync(cancellationToken).EnsureSuccessResponseAsync();
    }

    /// <summary>
    /// Updates a batch of tickets with one PATCH request, and the action is carried in the query
    /// string. A null array and an empty array are both rejected.
    /// </summary>
    public Task<TicketDto[]> UpdateAsync(TicketDto[] tickets, TicketsUpdateAction action, CancellationToken cancellationToken)
    {
        if (tickets is null)
        {
            throw new ArgumentNullException(nameof(tickets));
        }

        if (tickets.Length == 0)
        {
            throw new ArgumentException("The collection must not be empty.", nameof(tickets));
        }

        string url = GetTicketsUpdateUrl(action);

        return api.CreatePatchRequest(url, tickets)
            .SetAuthorize()
            .SendAsync<TicketDto[]>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    public Task<TicketDto> UpdateAsync(string ticketId, TicketDto ticket, CancellationToken cancellationToken)
    {
        if (ticket is null)
        {
            throw new ArgumentNullException(nameof(ticket));
        }

        string url = GetTicketUrl(ticketId);

        return api.CreatePutRequest(url, ticket)
            .SetAuthorize()
            .SendAsync<TicketDto>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    /// <summary>
    /// The server's response body is returned as a TicketDto and must be present.
    /// </summary>
    public Task<TicketDto> DeleteAsync(string ticketId, CancellationToken cancellationToken)
    {
        string url = GetTicketUrl(ticketId);

        return api.CreateDeleteRequest(url)
            .SetAuthorize()
            .SendAsync<TicketDto>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    /// <summary>
    /// A null or empty id throws ArgumentNullException here, while a whitespace-only id gets past
    /// this check and is then rejected by GetTicketCloseUrl with an ArgumentException.
    /// </summary>
    public Task<TicketDto> CloseAsync(string ticketId, TicketCloseContext context, CancellationToken cancellationToken)
    {
        if (string.IsNullOrEmpty(ticketId))
        {
            throw new ArgumentNullException(nameof(ticketId));
        }

        if (context is null)
        {
            throw new ArgumentNullException(nameof(context));
        }

        string url = GetTicketCloseUrl(ticketId);

        return api.CreatePostRequest(url, context)
            .SetAuthorize()
            .SendAsync<TicketDto>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    private static string GetTicketUrl(string ticketId)
    {
        if (string.IsNullOrWhiteSpace(ticketId))
        {
            throw new ArgumentException($"'{nameof(ticketId)}' cannot be null or whitespace", nameof(ticketId));
        }

        return ApiUrlHelper.GetResourceUrl(apiTicketUrl, ticketId);
    }

    private static string GetTicketCloseUrl(string ticketId)
    {
        if (string.IsNullOrWhiteSpace(ticketId))
        {
            throw new ArgumentException($"'{nameof(ticketId)}' cannot be null or whitespace", nameof(ticketId));
        }

        return ApiUrlHelper.GetResourceUrl(apiTicketCloseUrl, ticketId);
    }

    private static string GetPreliminaryTicketUrl(string ticketId)
    {
        if (string.IsNullOrWhiteSpace(ticketId))
        {
            throw new ArgumentException($"'{nameof(ticketId)}' cannot be null or whitespace", nameof(ticketId));
        }

        return ApiUrlHelper.GetResourceUrl(apiTicketPreliminaryUrl, ticketId);
    }

    /// <summary>
    /// The enum member's name, not its numeric value, is placed in the action parameter.
    /// </summary>
    private static string GetTicketsUpdateUrl(TicketsUpdateAction action = default)
    {
        string actionName = Enum.GetName(typeof(TicketsUpdateAction), action);

        return UriHelper.CreateUri("api/v2/tickets?action={action}", new { action = actionName });
    }
}
