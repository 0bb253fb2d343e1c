/*
 * Serves authorized JSON endpoints for orders under both an unversioned and a version-prefixed
 * route. Each action hands the work to the injected order service, passing the caller's Principal
 * and the request's cancellation token. Listing either returns only a count, or builds an
 * OrderQuery from the bound filter, include, sort and pagination options. Every returned Order is
 * converted with OrderDto.Create. A null result from Get or Delete becomes 404, as does an
 * ArgumentException naming "id" from the three status setters.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

using CyroRex.mPOS.Core;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.Portos.API.Configuration;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.API.Core.Extensions;

using System.Threading;
using System.Linq.Expressions;
using CyroRex.Portos.API.Core.Models.Queries;
using CyroRex.Portos.API.Extensions;
using CyroRex.Portos.API.ModelBinders;
using CyroRex.Data;
using Microsoft.AspNetCore.Authorization;
using AutoMapper;
using CyroRex.Data.Querying;

namespace CyroRex.Portos.API.Controllers
{
    [Authorize]
    [ApiVersion("1.0")]
    [ApiController]
    [Route("api/[controller]")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [Produces("application/json")]
    public class OrdersController : CustomControllerBase
    {
        readonly IMapper mapper;
        readonly IOrderService orderService;


        /// <summary>
        /// Null dependencies are rejected here, so the actions can use both fields without checks.
        /// </summary>
        public OrdersController(IMapper mapper, IOrderService orderService)
        {
            this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            this.orderService = orderService ?? throw new ArgumentNullException(nameof(orderService));
        } 


        [HttpGet]
        [ProducesResponseType(typeof(QueryCountResultDto), 200)]
        [ProducesResponseType(typeof(QueryResultDto<OrderDto>), 200)]
        public async Task<IActionResult> GetAll(
                [FromQuery, ModelBinder(typeof(QueryFilterModelBinder))] OrderQueryFilter queryFilter,
                [FromQuery, ModelBinder] IncludeOptionsDto includeOpts,
                [FromQuery, ModelBinder] SortOptionsDto sortOpts,
                [FromQuery, ModelBinder] CountOptions countOpts,
                [FromQuery, ModelBinder] Pagination pagination,
                CancellationToken cancellationToken)
        {
            // CountOptions is used as a bool here. When it is true, only the count is computed,
            // and include and sort options are not read.
            if (countOpts)
            {
                var count = await orderService.Count(Principal, queryFilter, cancellationToken);

                // The count and the request's pagination together form the response, so no orders
                // are loaded in this branch.
                return Ok(QueryCountResultDto.Create(count, pagination));
            }
            else
            {
                // Include options bound against OrderDto are converted to Order-based options
                // through the mapper. When none were given, an empty IncludeOptions<Order> is
                // used.
                var includeOptions = includeOpts?.ToModel<OrderDto, Order>(mapper) ?? new IncludeOptions<Order>();

                // Sort options follow the same pattern: they are converted through the mapper, or
                // fall back to an empty SortOptions<Order>.
                var sortOptions = sortOpts?.ToModel<OrderDto, Order>(mapper) ?? new SortOptions<Order>();

                // The filter and pagination are set on the query after construction. Include and
                // sort options are passed to the constructor.
                var query = new OrderQuery(sortOptions, includeOptions)
                {
                    Filter =  queryFilter,
                    Pagination = pagination,
                };

                var queryResult = await orderService.GetAll(Principal, query, cancellationToken);

                // Project applies OrderDto.Create to the orders in the service result before the
                // result is returned.
                return Ok(queryResult.Project(OrderDto.Create));
            }
        }

        [HttpGet("{id}")]
        [Consumes("application/json")]
        [ProducesResponseType(typeof(OrderDto), 200)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> Get(string id, CancellationToken cancellationToken)
        {
            var order = await orderService.Get(Principal, id, cancellationToken);

            if (order != null)
            {
                return Ok(OrderDto.Create(order));
            }
            
            // A null order from the service yields 404 with no body.
            return NotFound();
        }

        [HttpPost("process")]
        [Consumes("application/json")]
        [ProducesResponseType(typeof(IEnumerable<OrderDto>), 202)] // process accepted
        [ProducesResponseType(typeof(System.Web.Http.HttpError), 400)] // bad request
        public async Task<IActionResult> Process(ProcessOrdersContext context, CancellationToken cancellationToken)
        {
            // The service returns the orders it processed. The response is 202 Accepted, not 200.
            var orders = await orderService.Process(Principal, context, cancellationToken);

            // Select is lazy, so OrderDto.Create runs when the response body is serialized.
            var orderDtos = orders.Select(OrderDto.Create);

            return Accepted(orderDtos);
        }

        [HttpPost("{id}/status")]
        [ProducesResponseType(typeof(OrderDto), 200)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> SetOrderStatus(string id, OrderStatusContext context, CancellationToken cancellationToken)
        {
            Order order;

            // Only an ArgumentException whose ParamName is "id" becomes 404. Any other exception
            // propagates, including an ArgumentException about context.
            try
            {
                order = await orderService.SetStatus(Principal, id, context, cancellationToken);
            }
            catch (ArgumentException ex) when (ex.ParamName == nameof(id))
            {
                return NotFound();
            }

            return Ok(OrderDto.Create(order));
        }

        [HttpPost("{id}/items/{itemId}/status")]
        [ProducesResponseType(typeof(OrderDto), 200)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> SetOrderItemStatus(string id, uint itemId, OrderStatusContext context, CancellationToken cancellationToken)
        {
            Order order;

            try
            {
                // The filter below checks only "id", so an ArgumentException naming itemId is not
                // turned into 404.
                order = await orderService.SetStatus(Principal, id, itemId, context, cancellationToken);
            }
            catch (ArgumentException ex) when (ex.ParamName == nameof(id))
            {
                return NotFound();
            }

            return Ok(OrderDto.Create(order));
        }

        [HttpPost("{id}/endpoints/{endpointName}/status")]
        [ProducesResponseType(typeof(OrderDto), 200)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> SetEndpointStatus(string id, string endpointName, OrderStatusContext context, CancellationToken cancellationToken)
        {
            Order order;

            try
            {
                // This overload takes the endpoint name. As in the other status setters, only an
                // ArgumentException naming "id" is mapped to 404.
                order = await orderService.SetStatus(Principal, id, endpointName, context, cancellationToken);
            }
            catch (ArgumentException ex) when (ex.ParamName == nameof(id))
            {
                return NotFound();
            }

            return Ok(OrderDto.Create(order));
        }

        [HttpDelete("{id}")]
        [ProducesResponseType(typeof(OrderDto), 200)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> Delete(string id, CancellationToken cancellationToken)
        {
            // The order returned by Delete is sent back in a 200 response; null means 404.
            var order = await orderService.Delete(Principal, id, cancellationToken);

            if (order != null)
            {
                return Ok(OrderDto.Create(order));
            }
            
            return NotFound();
        }
    }
}
