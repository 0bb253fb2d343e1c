/*
 * Handles tickets at api/v1/tickets: listing, fetching, creating, replacing and deleting single
 * tickets, plus three ticket-specific actions. Bulk update sends an array of tickets in one PATCH
 * and names its action in the query string. Close posts a TicketCloseContext to the ticket's close
 * path, and preliminary printing posts a context and checks the response for success without
 * reading a body. Each call gets a verb-specific request from the shared IPortosApiClient, applies
 * SetAuthorize and sends it with the caller's token. The private static helpers build every
 * address, so all the path templates are kept together.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.ApiClient.Helpers;

namespace CyroRex.mPOS.ApiClient
{
    public sealed class TicketApiClient
    {
        readonly IPortosApiClient api;

        internal TicketApiClient(IPortosApiClient api)
        {
            this.api = api;
        }


        public Task<QueryResultDto<TicketDto>> GetAll(CancellationToken cancellationToken)
        {
            return GetAll(new TicketQuery(), cancellationToken);
        }

        public Task<QueryResultDto<TicketDto>> GetAll(TicketQuery query, CancellationToken cancellationToken)
        {
            // Checked before ApiUrlHelper is reached, so a null query fails synchronously.
            if (query is null)
                throw new ArgumentNullException(nameof(query));

            var url = ApiUrlHelper.GetResourcesUrl("api/v1/tickets", query);
            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<QueryResultDto<TicketDto>>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        public Task<TicketDto> Get(string ticketId, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(ticketId)) { throw new ArgumentNullException(nameof(ticketId)); }

            var url = GetTicketUrl(ticketId);
            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<TicketDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        public Task<TicketDto> Create(TicketDto ticket, CancellationToken cancellationToken)
        {
            if (ticket is null) { throw new ArgumentNullException(nameof(ticket)); }

            return api.CreatePostRequest("api/v1/tickets", ticket)
                .SetAuthorize()
                .SendAsync<TicketDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Returns a plain Task: SendAsync is given no response type here and
        /// EnsureSuccessResponseAsync takes the place of the data check, so no TicketDto is read
        /// back.
        /// </summary>
        public Task PrintPreliminaryTicket(string ticketId, PrintPreliminaryTicketContext context, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(ticketId)) { throw new ArgumentNullException(nameof(ticketId)); }

            var url = GetPreliminaryTicketUrl(ticketId);
            return api.CreatePostRequest(url, context)
                .SetAuthorize()
                .SendAsync(cancellationToken)
                .EnsureSuccessResponseAsync();
        }

        public Task<TicketDto[]> Update(TicketDto[] tickets, TicketsUpdateAction action, CancellationToken cancellationToken)
        {
            // Null and empty arrays both throw ArgumentNullException, so a PATCH is never sent
            // with no tickets.
            if (tickets is null || tickets.Length == 0) { throw new ArgumentNullException(nameof(tickets)); }

            // The action changes only the URL; the same array is the body for every action.
            var url = GetTicketsUpdateUrl(action);
            return api.CreatePatchRequest(url, tickets)
                .SetAuthorize()
                .SendAsync<TicketDto[]>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        public Task<TicketDto> Update(string ticketId, TicketDto ticket, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(ticketId)) { throw new ArgumentNullException(nameof(ticketId)); }
            if (ticket is null) { throw new ArgumentNullException(nameof(ticket)); }

            var url = GetTicketUrl(ticketId);
            return api.CreatePutRequest(url, ticket)
                .SetAuthorize()
                .SendAsync<TicketDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }
        public Task<TicketDto> Delete(string ticketId, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(ticketId)) { throw new ArgumentNullException(nameof(ticketId)); }

            var url = GetTicketUrl(ticketId);
            return api.CreateDeleteRequest(url)
                .SetAuthorize()
                .SendAsync<TicketDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }
        /// <summary>
        /// Closing requires a context, which is posted to api/v1/tickets/{id}/close; a TicketDto is
        /// then read from the response.
        /// </summary>
        public Task<TicketDto> Close(string ticketId, TicketCloseContext context, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(ticketId)) { throw new ArgumentNullException(nameof(ticketId)); }
            if (context is null) { throw new ArgumentNullException(nameof(context)); }

            var url = GetTicketCloseUrl(ticketId);
            return api.CreatePostRequest(url, context)
                .SetAuthorize()
                .SendAsync<TicketDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }


        static string GetTicketUrl(string ticketId)
        {
            if (string.IsNullOrEmpty(ticketId)) { throw new ArgumentNullException(nameof(ticketId)); }

            return ApiUrlHelper.GetResourceUrl("api/v1/tickets/{id}", ticketId);
        }
        /// <summary>
        /// The close and print helpers differ from GetTicketUrl only in the path suffix that
        /// follows the id.
        /// </summary>
        static string GetTicketCloseUrl(string ticketId)
        {
            if (string.IsNullOrEmpty(ticketId)) { throw new ArgumentNullException(nameof(ticketId)); }

            return ApiUrlHelper.GetResourceUrl("api/v1/tickets/{id}/close", ticketId);
        }
        static string GetPreliminaryTicketUrl(string ticketId)
        {
            if (string.IsNullOrEmpty(ticketId)) { throw new ArgumentNullException(nameof(ticketId)); }

            return ApiUrlHelper.GetResourceUrl("api/v1/tickets/{id}/print_preliminary_ticket", ticketId);
        }
        /// <summary>
        /// The enum member's name, not its numeric value, goes into the query string under the
        /// property name action, matching the {action} placeholder. If action equals no named
        /// member, Enum.GetName returns null. With the default argument, the enum's zero value is
        /// used.
        /// </summary>
        static string GetTicketsUpdateUrl(TicketsUpdateAction action = default)
        {
            return UriHelper.CreateUri("api/v1/tickets?action={action}", new
            {
                action = Enum.GetName(typeof(TicketsUpdateAction), action),
            });
        }
    }
}
