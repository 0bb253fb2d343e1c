using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using CyroRex.Data;
using CyroRex.Data.Extensions;
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Services;
using CyroRex.mPOS.Core.Validators;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.API.Core.Extensions;
using CyroRex.Portos.API.Core.Models.Queries;
using CyroRex.Portos.API.Extensions;
using CyroRex.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using CyroRex.Portos.API.ModelBinders;

namespace CyroRex.Portos.API.Controllers
{
    using AspNetCore = Microsoft.AspNetCore.Mvc;

    [Authorize]
    [AspNetCore.ApiVersion("1.0")]
    [AspNetCore.ApiController]
    [AspNetCore.Route("api/[controller]")]
    [AspNetCore.Route("api/v{version:apiVersion}/[controller]")]
    [AspNetCore.Produces("application/json")]
    public class TicketsController : CustomControllerBase
    {
        private readonly IMapper mapper;

        private readonly ITicketService ticketService;

        public TicketsController(IMapper mapper, ITicketService ticketService)
        {
            // Both dependencies are required. A missing registration fails when the controller is
            // constructed, not on first use.
            this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            this.ticketService = ticketService ?? throw new ArgumentNullException(nameof(ticketService));
        }

        /// <summary>
        /// GET api/tickets
        /// </summary>
        /// <param name="queryFilter">Filter</param>
        /// <param name="includeOpts">Options of navigation properties that should be expanded and returned in results</param>
        /// <param name="sortOpts">Sorting options</param>
        /// <param name="countOpts">Count options</param>
        /// <param name="pagination">Pagination options</param>
        /// <param name="cancellationToken">Cancellation token to notify the Http Client cancelled the current request</param>
        /// <returns>200 with the count of matching Ticket resources or with the matching Ticket resources</returns>
        [AspNetCore.HttpGet]
        [AspNetCore.ProducesResponseType(typeof(QueryCountResultDto), 200)]
        [AspNetCore.ProducesResponseType(typeof(QueryResultDto<TicketDto>), 200)]
        public async Task<AspNetCore.IActionResult> GetAll([AspNetCore.FromQuery][AspNetCore.ModelBinder(typeof(QueryFilterModelBinder))] TicketQueryFilter queryFilter,
            [AspNetCore.FromQuery][AspNetCore.ModelBinder] IncludeOptionsDto includeOpts,
            [AspNetCore.FromQuery][AspNetCore.ModelBinder] SortOptionsDto sortOpts,
            [AspNetCore.FromQuery][AspNetCore.ModelBinder(typeof(CountOptionsModelBinder))] CountOptions countOpts,
            [AspNetCore.FromQuery][AspNetCore.ModelBinder(typeof(PaginationModelBinder))] Pagination pagination,
            CancellationToken cancellationToken)
        {

            // CountOptions is tested as a boolean here. When counting is requested, the method
            // returns only the count and never builds include or sort options. Pagination still
            // goes into the count result.
            if (countOpts)
            {
                // The count uses the same filter as the listing, so it matches the number of
                // tickets the same query would return across all pages.
                var count = await ticketService.Count(Principal, queryFilter, cancellationToken);

                return Ok(QueryCountResultDto.Create(count, pagination));
            }

            // Missing include or sort parameters fall back to empty option sets rather than null,
            // so TicketQuery always gets usable objects.
            var includeOptions = includeOpts?.ToModel<TicketDto, Ticket>(mapper) ?? new IncludeOptions<Ticket>();
            var sortOptions = sortOpts?.ToModel<TicketDto, Ticket>(mapper) ?? new SortOptions<Ticket>();

            var query = new TicketQuery(sortOptions, includeOptions)
            {
                Filter = queryFilter,
                Pagination = pagination
            };

            var queryResult = await ticketService.GetAll(Principal, query, cancellationToken);

            // Each Ticket in the result is projected to a TicketDto, so whatever paging the
            // service applied is kept.
            return Ok(queryResult.Project<Ticket, TicketDto>(TicketDto.Create));
        }

        /// <summary>
        /// GET api/tickets/{id}
        /// </summary>
        /// <param name="id">Id of the Ticket resource</param>
        /// <param name="cancellationToken">Cancellation token to notify the Http Client cancelled the current request</param>
        /// <returns>200 if the Ticket was found, 404 otherwise</returns>
        [AspNetCore.HttpGet("{id}")]
        [AspNetCore.Consumes("application/json")]
        [AspNetCore.ProducesResponseType(typeof(TicketDto), 200)]
        [AspNetCore.ProducesResponseType(404)]
        public async Task<AspNetCore.IActionResult> Get(string id, CancellationToken cancellationToken)
        {
            var ticket = await ticketService.Get(Principal, id, cancellationToken);
            if (ticket != null)
            {
                return Ok(TicketDto.Create(ticket));
            }

            return NotFound();
        }

        [AspNetCore.HttpPost]
        [AspNetCore.Consumes("application/json")]
        [AspNetCore.ProducesResponseType(typeof(HttpError), 400)]
        [AspNetCore.ProducesResponseType(typeof(TicketDto), 201)]
        public async Task<AspNetCore.IActionResult> Post(TicketDto ticketDto, CancellationToken cancellationToken)
        {
            if (ticketDto == null)
                throw new ArgumentNullException(nameof(ticketDto));

            var ticket = ticketDto.ToModel();
            // Whether the ticket is new must be read before UpdateOrCreate, because the returned
            // ticket is the stored one. The flag chooses between 201 with a Location header and
            // 200.
            var isNew = ticket.IsNew();

            try
            {
                // Validation failures from the service come back as a 400 with the model state.
                // Any other exception propagates.
                ticket = await ticketService.UpdateOrCreate(Principal, ticket, cancellationToken);
            }
            catch (ValidationException ex)
            {
                ModelState.AddModelErrors(nameof(ticketDto), ex);

                return BadRequest(ModelState);
            }

            ticketDto = TicketDto.Create(ticket);

            if (isNew)
                return Created(GetResourceUrl(ticket), ticketDto);

            return Ok(ticketDto);
        }

        /// <summary>
        /// POST api/tickets/{id}/print_preliminary_ticket
        /// </summary>
        /// <param name="id"><see cref="Ticket.Id"/></param>
        /// <param name="cancellationToken">Cancellation token to notify the Http Client cancelled the current request</param>
        /// <returns>204 if the Ticket was found, 404 otherwise</returns>
        [AspNetCore.HttpPost("{id}/print_preliminary_ticket")]
        [AspNetCore.Consumes("application/json")]
        [AspNetCore.ProducesResponseType(404)]
        [AspNetCore.ProducesResponseType(typeof(HttpError), 400)]
        [AspNetCore.ProducesResponseType(204)]
        public async Task<AspNetCore.IActionResult> PrintPreliminaryTicket(string id, PrintPreliminaryTicketContext context, CancellationToken cancellationToken)
        {
            // The print context is validated before the service is called, so an invalid context
            // gets a 400 without the ticket being looked up.
            var contextValidationResult = Validator.Validate<PrintPreliminaryTicketContext, PrintPreliminaryTicketContextValidator>(context, new PrintPreliminaryTicketContextValidator());

            ModelState.AddModelErrors(nameof(context), contextValidationResult);
            if (!ModelState.IsValid)
                return BadRequest(ModelState);

            try
            {
                await ticketService.PrintPreliminaryTicket(Principal, id, context, cancellationToken);
            }
            catch (ArgumentException ex)
            {
                // Only an ArgumentException whose ParamName is "ticketId" becomes a 404. Every
                // other ArgumentException is rethrown unchanged, so the parameter name the service
                // uses must stay in step with this case.
                switch (ex.ParamName)
                {
                    case "ticketId":
                        return NotFound();
                }
                throw;
            }

            return NoContent();
        }

        /// <summary>
        /// PATCH api/tickets
        /// </summary>
        /// <param name="cancellationToken">Cancellation token to notify the Http Client cancelled the current request</param>
        /// <returns>200 with the updated Tickets, 400 if validation failed</returns>
        [AspNetCore.HttpPatch]
        [AspNetCore.Consumes("application/json")]
        [AspNetCore.ProducesResponseType(typeof(HttpError), 400)]
        [AspNetCore.ProducesResponseType(typeof(TicketDto[]), 200)]
        public async Task<AspNetCore.IActionResult> PatchTickets(List<TicketDto> ticketDtos, CancellationToken cancellationToken, [AspNetCore.FromQuery] string action = null)
        {
            // A missing or empty action means TicketsUpdateAction.Default. Names are matched without
            // regard to case. An action that matches no enum name makes Enum.Parse throw, so it is
            // not turned into a 400 here.
            var updateAction = string.IsNullOrEmpty(action) ? TicketsUpdateAction.Default : Enum.Parse<TicketsUpdateAction>(action, ignoreCase: true);
            // Every DTO is mapped before any validation runs, so the whole batch is converted
            // first.
            var tickets = ticketDtos.Select(i => i.ToModel()).ToArray();
            // The whole array is validated up front. One invalid ticket rejects the entire request
            // before the service sees any of them.
            var validationResult = Validator.Validate(tickets, "");

            ModelState.AddModelErrors(nameof(ticketDtos), validationResult);
            if (!ModelState.IsValid)
                return BadRequest(ModelState);

            try
            {
                // The batch is sent to the service in one call together with the parsed action. A
                // ValidationException from it also rejects the whole request.
                tickets = await ticketService.UpdateOrCreate(Principal, tickets, updateAction, cancellationToken);
            }
            catch(ValidationException validationException)
            {
                ModelState.AddModelErrors(nameof(ticketDtos), validationException);

                return BadRequest(ModelState);
            }

            // The response holds the tickets as the service returned them, not as they were sent.
            ticketDtos = tickets.Select(TicketDto.Create).ToList();

            return Ok(ticketDtos);
        }

        /// <summary>
        /// PUT api/tickets/{id}
        /// </summary>
        /// <param name="id">Id of the Ticket to be updated or created</param>
        /// <param name="cancellationToken">Cancellation token to notify the Http Client cancelled the current request</param>
        [AspNetCore.HttpPut("{id}")]
        [AspNetCore.Consumes("application/json")]
        [AspNetCore.ProducesResponseType(typeof(HttpError), 400)]
        [AspNetCore.ProducesResponseType(typeof(TicketDto), 200)]
        [AspNetCore.ProducesResponseType(typeof(TicketDto), 201)]
        public async Task<AspNetCore.IActionResult> PutTicket(string id, TicketDto ticketDto, CancellationToken cancellationToken)
        {
            if (ticketDto == null)
                throw new ArgumentNullException(nameof(ticketDto));

            var ticket = ticketDto.ToModel();
            var isNew = ticket.IsNew();

            // The mapped ticket's own errors are recorded first, so the id check below adds to
            // them instead of replacing them.
            ModelState.AddModelErrors(nameof(ticketDto), ticket);
            // The id in the route must equal the id in the body. A mismatch is reported as an
            // attempt to change a read-only member, and nothing is saved.
            if (ticket.Id != id)
                ModelState.AddReadOnlyMemberModelError(() => ticketDto.Id);
            if (!ModelState.IsValid)
                return BadRequest(ModelState);

            try
            {
                // PUT can create as well as update. isNew, captured above, decides whether the
                // answer is 201 or 200.
                ticket = await ticketService.UpdateOrCreate(Principal, ticket, cancellationToken);
            }
            catch (ValidationException ex)
            {
                ModelState.AddModelErrors(nameof(ticketDto), ex);

                return BadRequest(ModelState);
            }

            ticketDto = TicketDto.Create(ticket);

            if (isNew)
                return Created(GetResourceUrl(ticket), ticketDto);
            return Ok(ticketDto);
        }

        /// <summary>
        /// DELETE api/tickets/{id}
        /// </summary>
        /// <param name="id">Id of the Ticket resource to be deleted</param>
        /// <param name="cancellationToken">Cancellation token to notify the Http Client cancelled the current request</param>
        /// <returns>200 with the Ticket deleted if the Ticket was found, 404 otherwise</returns>
        [AspNetCore.HttpDelete("{id}")]
        [AspNetCore.ProducesResponseType(typeof(TicketDto), 200)]
        [AspNetCore.ProducesResponseType(404)]
        public async Task<AspNetCore.IActionResult> Delete(string id, CancellationToken cancellationToken)
        {
            // The service returns the deleted ticket, or null when none matched. Null becomes a
            // 404 and a ticket is echoed back with 200.
            var ticket = await ticketService.Delete(Principal, id, cancellationToken);
            if (ticket != null)
            {
                return Ok(TicketDto.Create(ticket));
            }

            return NotFound();
        }

        /// <summary>
        /// POST api/tickets/{id}/close
        /// </summary>
        /// <param name="id">Id of the Ticket resource to be closed</param>
        /// <param name="cancellationToken">Cancellation token to notify the Http Client cancelled the current request</param>
        /// <returns>200 with the closed Ticket if the Ticket was found, 404 otherwise</returns>
        [AspNetCore.HttpPost("{id}/close")]
        [AspNetCore.Consumes("application/json")]
        [AspNetCore.ProducesResponseType(typeof(HttpError), 400)]
        [AspNetCore.ProducesResponseType(404)]
        [AspNetCore.ProducesResponseType(typeof(TicketDto), 200)]
        public async Task<AspNetCore.IActionResult> Close(string id, TicketCloseContextDto contextDto, CancellationToken cancellationToken)
        {
            // An absent request body leaves the context null, and that null is passed to the
            // validator instead of being rejected here.
            var context = contextDto?.ToModel();
            var validator = new TicketCloseContextValidator();
            // The cast selects the BaseFluentValidator<TicketCloseContext> overload of Validate.
            var validationResult = ((BaseFluentValidator<TicketCloseContext>)validator).Validate(context);

            // Errors are keyed under "context" rather than "contextDto".
            ModelState.AddModelErrors(nameof(context), validationResult);
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            try
            {
                var ticket = await ticketService.Close(Principal, id, context, cancellationToken);

                return Ok(TicketDto.Create(ticket));
            }
            catch (ArgumentException ex)
            {
                // As with printing, only a "ticketId" argument error maps to 404. Anything else is
                // rethrown.
                switch (ex.ParamName)
                {
                    case "ticketId":
                        return NotFound();
                }
                throw;
            }
        }

        /// <summary>
        /// This builds the Location URL for 201 responses by routing to Get with the ticket's id.
        /// </summary>
        private string GetResourceUrl(Ticket resource)
        {
            // A null resource throws rather than producing a URL without an id.
            if (resource == null)
                throw new ArgumentNullException(nameof(resource));

            return AspNetCore.UrlHelperExtensions.Action(Url, nameof(Get), new { id = resource.GetId() });
        }
    }
}
