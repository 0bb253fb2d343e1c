using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Services;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.API.Core.Models.Queries;
using CyroRex.Data.Extensions;
using CyroRex.Data;
using CyroRex.Validation;
using AutoMapper;
using CyroRex.Portos.API.Core.Extensions;
using CyroRex.Portos.API.Extensions;
using CyroRex.Portos.API.ModelBinders;

namespace CyroRex.Portos.API.Controllers
{
    /// <summary>
    /// Handle OrderEndpoints through a RESTful style API.
    /// </summary>
    [Authorize]
    [ApiVersion("1.0")]
    [ApiController]
    [Route("api/[controller]")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [Produces("application/json")]
    public class OrderEndpointsController : CustomControllerBase
    {
        // Fields
        private readonly IMapper mapper;
        private readonly IOrderEndpointService orderEndpointService;

        /// <summary>
        /// Initialize a new instance of type <see cref="OrderEndpointsController"/>.
        /// </summary>
        /// <param name="mapper">An implementation of type <see cref="IMapper"/>.</param>
        /// <param name="orderEndpointService">An implementation of type <see cref="IOrderEndpointService"/>.</param>
        public OrderEndpointsController(IMapper mapper, IOrderEndpointService orderEndpointService)
        {
            // Both dependencies are required; a missing registration fails when the controller is
            // built instead of on first use.
            this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            this.orderEndpointService = orderEndpointService ?? throw new ArgumentNullException(nameof(orderEndpointService));
        }

        /// <summary>
        /// Get all OrderEndpoints.
        /// </summary>
        /// <param name="queryFilter">The query filter to perform the query.</param>
        /// <param name="includeOpts">The include options for the query.</param>
        /// <param name="sortOpts">The sort options for the query.</param>
        /// <param name="countOpts">The count options for the query.</param>
        /// <param name="pagination">The pagination configuration for the query.</param>
        /// <param name="cancellationToken">A optional <see cref="CancellationToken"/> to cancel this operation.</param>
        /// <returns>A <see cref="ActionResult"/> containing the result of this operation.</returns>
        [HttpGet]
        [ProducesResponseType(typeof(QueryCountResultDto), 200)]
        [ProducesResponseType(typeof(QueryResultDto<OrderEndpointDto>), 200)]
        public async Task<IActionResult> GetAll([FromQuery][ModelBinder(typeof(QueryFilterModelBinder))]OrderEndpointQueryFilter queryFilter,
            [FromQuery][ModelBinder]IncludeOptionsDto includeOpts,
            [FromQuery][ModelBinder]SortOptionsDto sortOpts,
            [FromQuery][ModelBinder]CountOptions countOpts,
            [FromQuery][ModelBinder]Pagination pagination,
            CancellationToken cancellationToken)
        {
            // When counting is requested only the total is returned, and include, sort and the
            // item query are skipped; the pagination is passed along so the count result can be
            // reported against the requested page settings.
            if (countOpts)
            {
                long totalCount = await orderEndpointService.Count(Principal, queryFilter, cancellationToken);
                return Ok(QueryCountResultDto.Create(totalCount, pagination));
            }

            // Missing include or sort options fall back to empty option sets, so the query is
            // always built with non-null options.
            var includeOptions = includeOpts?.ToModel<OrderEndpointDto, mPOS.Core.Models.OrderEndpoint>(mapper) ?? new IncludeOptions<mPOS.Core.Models.OrderEndpoint>();
            var sortOptions = sortOpts?.ToModel<OrderEndpointDto, mPOS.Core.Models.OrderEndpoint>(mapper) ?? new SortOptions<mPOS.Core.Models.OrderEndpoint>();

            var query = new OrderEndpointQuery(sortOptions, includeOptions)
            {
                Filter = queryFilter,
                Pagination = pagination
            };

            IQueryResult<mPOS.Core.Models.OrderEndpoint> queryResult = await orderEndpointService.GetAll(Principal, query, cancellationToken);
#pragma warning disable CS0618
            // The warning suppressed here is the obsolete-member warning raised by this projection
            // call; the result keeps the query result's shape while mapping each model to its DTO.
            var orderEndpointDtoResult = queryResult.Project(OrderEndpointDto.Create);
#pragma warning restore CS0618

            return Ok(orderEndpointDtoResult);
        }

        /// <summary>
        /// Get a OrderEndpoint with the desired identifier.
        /// </summary>
        /// <param name="id">The identifier of the OrderEndpoint to retrieve.</param>
        /// <param name="cancellationToken">A optional <see cref="CancellationToken"/> to cancel this operation.</param>
        /// <returns>A <see cref="ActionResult"/> containing the result of this operation.</returns>
        [HttpGet("{id}")]
        [Consumes("application/json")]
        [ProducesResponseType(typeof(OrderEndpointDto), 200)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> Get(string id, CancellationToken cancellationToken)
        {
            // The route segment carries the endpoint name, so it is unescaped here; a name with
            // reserved characters arrives percent-encoded and would otherwise not match the stored
            // name.
            var orderEndpointName = Uri.UnescapeDataString(id);

            var orderEndpoint = await orderEndpointService.GetByName(Principal, orderEndpointName, cancellationToken);
            if (orderEndpoint != null)
            {
                return Ok(OrderEndpointDto.Create(orderEndpoint));
            }

            return NotFound();
        }

        /// <summary>
        /// Add a OrderEndpoint.
        /// </summary>
        /// <param name="orderEndpointDto">The data used to add a OrderEndpoint.</param>
        /// <param name="cancellationToken">A optional <see cref="CancellationToken"/> to cancel this operation.</param>
        /// <returns>A <see cref="ActionResult"/> containing the result of this operation.</returns>
        [HttpPost]
        [Consumes("application/json")]
        [ProducesResponseType(typeof(OrderEndpointDto), 201)]
        [ProducesResponseType(typeof(System.Web.Http.HttpError), 400)]
        public async Task<IActionResult> Post(OrderEndpointDto orderEndpointDto, CancellationToken cancellationToken)
        {
            // A null body yields a null model, which is still handed to the service so it can
            // report the failure as a validation error.
            var orderEndpoint = orderEndpointDto?.ToModel();

            try
            {
                orderEndpoint = await orderEndpointService.Create(Principal, orderEndpoint, cancellationToken);
            }
            catch (ValidationException ex)
            {
                // Validation errors from the service are attached under the DTO parameter name so
                // the 400 response points to the request body.
                ModelState.AddModelErrors(nameof(orderEndpointDto), ex);
                return BadRequest(ModelState);
            }

            orderEndpointDto = OrderEndpointDto.Create(orderEndpoint);
            // The Location header of the 201 response is the address of Get for the created
            // record.
            return Created(GetResourceUrl(orderEndpoint), orderEndpointDto);
        }

        /// <summary>
        /// Update a OrderEndpoint when it is found or add it when no OrderEndpoint is found with the desired identifier.
        /// </summary>
        /// <param name="id">The identifier of the OrderEndpoint to retrieve.</param>
        /// <param name="cancellationToken">A optional <see cref="CancellationToken"/> to cancel this operation.</param>
        /// <returns>A <see cref="ActionResult"/> containing the result of this operation.</returns>
        [HttpPut("{id}")]
        [Consumes("application/json")]
        [ProducesResponseType(typeof(OrderEndpointDto), 200)]
        [ProducesResponseType(typeof(OrderEndpointDto), 201)]
        [ProducesResponseType(typeof(System.Web.Http.HttpError), 400)]
        public async Task<IActionResult> Put(string id, OrderEndpointDto orderEndpointDto, CancellationToken cancellationToken)
        {
            // Unlike Post, a null body is rejected at once, because the name check below reads the
            // model's Name.
            if (orderEndpointDto == null) throw new ArgumentNullException(nameof(orderEndpointDto));

            var orderEndpointName = Uri.UnescapeDataString(id);
            var orderEndpoint = orderEndpointDto.ToModel();

            // Validation errors found on the model itself are collected before the service is
            // called, so invalid input never reaches UpdateOrCreate.
            ModelState.AddModelErrors(nameof(orderEndpointDto), orderEndpoint);
            // The name in the route identifies the record and cannot be changed through the body;
            // a mismatch is reported as an error on the read-only Name member instead of renaming
            // the record.
            if (orderEndpoint.Name != orderEndpointName) ModelState.AddReadOnlyMemberModelError(() => orderEndpointDto.Name);

            if (!ModelState.IsValid) return BadRequest(ModelState);

            // Whether the record is new must be read before UpdateOrCreate runs, because the
            // returned model replaces this one and the choice between 201 Created and 200 OK
            // depends on the state as submitted.
            bool isNew = orderEndpoint.IsNew();
            try
            {
                orderEndpoint = await orderEndpointService.UpdateOrCreate(Principal, orderEndpoint, cancellationToken);
            }
            catch (ValidationException ex)
            {
                ModelState.AddModelErrors(nameof(orderEndpointDto), ex);
                return BadRequest(ModelState);
            }
            orderEndpointDto = OrderEndpointDto.Create(orderEndpoint);

            if (isNew) return Created(GetResourceUrl(orderEndpoint), orderEndpointDto);
            else return Ok(orderEndpointDto);
        }

        /// <summary>
        /// Delete a OrderEndpoint with the desired identifier.
        /// </summary>
        /// <param name="id">The identifier of the OrderEndpoint to delete.</param>
        /// <param name="cancellationToken">A optional <see cref="CancellationToken"/> to cancel this operation.</param>
        /// <returns>A <see cref="ActionResult"/> containing the result of this operation.</returns>
        [HttpDelete("{id}")]
        [ProducesResponseType(typeof(OrderEndpointDto), 200)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> Delete(string id, CancellationToken cancellationToken)
        {
            var orderEndpointName = Uri.UnescapeDataString(id);

            // A null result means no record with this name was found and leads to 404; otherwise
            // the deleted record is returned in the body.
            var orderEndpoint = await orderEndpointService.DeleteByName(Principal, orderEndpointName, cancellationToken);
            if (orderEndpoint != null)
            {
                return Ok(OrderEndpointDto.Create(orderEndpoint));
            }

            return NotFound();
        }

        // Utils methods
        private string GetResourceUrl(mPOS.Core.Models.OrderEndpoint resource)
        {
            if (resource == null) throw new ArgumentNullException(nameof(resource));
            // The route value comes from GetId on the resource, so the address stays consistent
            // with the id that Get, Put and Delete unescape.
            return Url.Action(nameof(Get), new { id = resource.GetId() });
        }
    }
}
