using System;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using CyroRex.Data;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.API.Core.Extensions;
using CyroRex.Portos.API.Core.Models.Queries;
using CyroRex.Portos.API.Extensions;
using CyroRex.Data.Querying;
using CyroRex.NData;
using CyroRex.mPOS.API.Infrastructure.DTOs;
using CyroRex.mPOS.API.Infrastructure.Models;
using CyroRex.mPOS.API.Infrastructure.Services;
using CyroRex.Portos.API.Core;
using CyroRex.Portos.API.ModelBinders;

namespace CyroRex.Portos.API.Controllers
{
    /// <summary>
    /// Represents a controller to retrieve and delete session state 
    /// on the current web server instance.
    /// </summary>
    /// <seealso cref="CustomControllerBase" />
    [Authorize]
    [ApiVersion("1.0")]
    [ApiController]
    [Route("api/[controller]")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [Produces("application/json")]
    public sealed class SessionsController : CustomControllerBase
    {
        private readonly IMapper mapper;
        private readonly ISessionManager sessionManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionsController"/> class.
        /// </summary>
        public SessionsController(IMapper mapper, ISessionManager sessionManager)
        {
            this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            this.sessionManager = sessionManager ?? throw new ArgumentNullException(nameof(sessionManager));
        }
        /// <summary>
        /// Retrieves all session state in the current server instance.
        /// </summary>
        /// <returns>A list of <see cref="Session"/>.</returns>
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(QueryResultDto<SessionDto>))]
        [ProducesResponseType(200, Type = typeof(QueryCountResultDto))]
        public async Task<IActionResult> GetAll(
            [FromQuery] 
            [ModelBinder(typeof(QueryFilterModelBinder))]
            SessionQueryFilter queryFilter, 

            [FromQuery] 
            [ModelBinder(typeof(SortOptionsDtoModelBinder))]
            SortOptionsDto sortOpts,

            [FromQuery] 
            [ModelBinder(typeof(CountOptionsModelBinder))]
            CountOptions countOpts,

            [FromQuery] 
            [ModelBinder(typeof(PaginationModelBinder))]
            Pagination pagination, 

            CancellationToken cancellationToken)
        {
            // Sessions take no include options, and missing sort options fall back to an empty
            // sort.
            var sort = sortOpts?.ToModel<SessionDto, Session>(mapper) ?? new SortOptions<Session>();
            var query = new SessionQuery(sort) { Filter = queryFilter, Pagination = pagination };

            // Every session on this instance is loaded first, then filtered, sorted and paged in
            // memory, unlike roles, which are queried through the service.
            var sessions = await sessionManager.GetSessions(cancellationToken);

            var queryResult = sessions.Query(query, (o, i) =>
            {
            });

            // The count comes from the already executed query result, so sessions are fetched and
            // queried even for count-only requests, and the count takes no separate pagination
            // argument.
            if (countOpts)
            {
                return Ok(QueryCountResultDto.Create(queryResult));
            }
            else
            {
                return Ok(queryResult.Project(SessionDto.Create));
            }
        }

        /// <summary>
        /// Retrieves the request runtime state that's related to the provided <paramref name="id"/>.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>A <see cref="Session"/>.</returns>
        [HttpGet("{id}")]
        [Consumes("application/json")]
        [ProducesResponseType(200, Type = typeof(SessionDto))]
        [ProducesResponseType(404)]
        public async Task<IActionResult> Get(string id, CancellationToken cancellationToken)
        {
            // Only sessions held by this server instance are found. A session elsewhere yields
            // 404.
            var session = await sessionManager.GetSessionById(id, cancellationToken);
            if (session != null)
            {
                return Ok(SessionDto.Create(session));
            }
            else
            {
                return NotFound();
            }
        }

        /// <summary>
        /// Removes the the session state and any other related runtime state for the provided request <paramref name="id" />.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>No content if the session was removed; not found otherwise.</returns>
        [HttpDelete("{id}")]
        [ProducesResponseType(404)]
        [ProducesResponseType(200)]
        public async Task<IActionResult> Delete(string id, CancellationToken cancellationToken)
        {
            // RemoveSession reports false when nothing was removed, which becomes 404. A
            // successful removal returns 204 with no body.
            var deleted = await sessionManager.RemoveSession(id, cancellationToken);
            if (deleted)
            {
                return NoContent();
            }
            else
            {
                return NotFound();
            }
        }
    }
}
