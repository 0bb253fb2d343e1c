using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.API.Core.Models.Queries;
using CyroRex.mPOS.Core.Models.Queries;
using AutoMapper;
using CyroRex.Portos.API.Core.Extensions;
using CyroRex.Portos.API.Extensions;
using CyroRex.Portos.API.ModelBinders;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.Validation;
using CyroRex.Data.Querying;
using CyroRex.Data.Extensions;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Services;
using CyroRex.Data;

namespace CyroRex.Portos.API.Controllers
{
    ///	<summary>
    /// Exposes actions for each HTTP verb (GET, POST, PUT and DELETE), by entity type name (pluralized, following JSON naming convention), following WebApi RESTful standards.
    ///	</summary>
    [Authorize]
    [ApiVersion("1.0")]
    [ApiController]
    [Route("api/[controller]")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [Produces("application/json")]
    public class StocksController : CustomControllerBase
    {
        readonly IMapper mapper;
        readonly IStockService stockService;
        public StocksController(IMapper mapper, IStockService stockService)
        {
            // Both dependencies are required; failing here at construction is clearer than a null
            // reference inside an action.
            this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            this.stockService = stockService ?? throw new ArgumentNullException(nameof(stockService));
        }

        /// <summary>
        /// Searches for Stocks.
        /// </summary>
        /// <response code="200">Query results (can be empty).</response>
        [HttpGet]
        [ProducesResponseType(typeof(QueryResultDto<StockDto>), 200)]
        [ProducesResponseType(typeof(QueryCountResultDto), 200)]
        public async Task<IActionResult> GetAll(
            [FromQuery][ModelBinder(typeof(QueryFilterModelBinder))] StockQueryFilter queryFilter,
            [FromQuery][ModelBinder] IncludeOptionsDto includeOpts,
            [FromQuery][ModelBinder] SortOptionsDto sortOpts,
            [FromQuery][ModelBinder] CountOptions countOpts,
            [FromQuery][ModelBinder] Pagination pagination, CancellationToken cancellationToken)
        {
            // A count request skips include and sort options entirely and answers with the count,
            // shaped by the pagination, instead of the results.
            if (countOpts)
            {
                var count = await stockService.Count(Principal, queryFilter, cancellationToken);
                return Ok(QueryCountResultDto.Create(count, pagination));
            }


            // Without include or sort query values, empty option sets are used, so the query still
            // runs unsorted and with no related data.
            var includeOptions = includeOpts?.ToModel<StockDto, Stock>(mapper) ?? new IncludeOptions<Stock>();
            var sortOptions = sortOpts?.ToModel<StockDto, Stock>(mapper) ?? new SortOptions<Stock>();

            var query = new StockQuery(sortOptions, includeOptions)
            {
                Filter = queryFilter,
                Pagination = pagination
            };
            var queryResult = await stockService.GetAll(Principal, query, cancellationToken);
            // Each stock model is turned into its DTO while the rest of the query result is kept.
            return Ok(queryResult.Project(StockDto.Create));
        }

        ///	<summary>
        /// Gets a Stock.
        ///	</summary>
        [HttpGet("{id}")]
        [Consumes("application/json")]
        [ProducesResponseType(404)]
        [ProducesResponseType(typeof(StockDto), 200)]
        public async Task<IActionResult> Get(string id, CancellationToken cancellationToken)
        {
            // The id arrives as a path segment, so names holding characters like slashes or spaces
            // are sent escaped and restored here before lookup.
            string stockName = Uri.UnescapeDataString(id);
            Stock stock = await stockService
                                       .GetByName(Principal, stockName, cancellationToken);

            // A null from the service means no stock with that name is visible to this principal,
            // which the client sees as 404.
            if (stock != null)
            {
                return Ok(StockDto.Create(stock));
            }
            else
            {
                return NotFound();
            }
        }

        /// <summary>
        /// Inserts a new Stock.
        ///	</summary>
        ///	<param name="stockDto">The Stock.</param>
        /// <response code="201">Inserted the Stock.</response>
        /// <response code="400">Bad request.</response>
        [HttpPost]
        [Consumes("application/json")]
        [ProducesResponseType(typeof(HttpError), 400)]
        [ProducesResponseType(typeof(StockDto), 201)]
        public async Task<IActionResult> Post(StockDto stockDto, CancellationToken cancellationToken)
        {
            // Null stays null here; Create decides how an absent stock is handled, and only a
            // ValidationException becomes a 400.
            Stock stock = stockDto?.ToModel();
            try
            {
                stock = await stockService.Create(Principal, stock, cancellationToken);
            }
            catch (ValidationException ex)
            {
                // Errors are keyed under the parameter name, so clients see them against stockDto
                // in the bad request body.
                ModelState.AddModelErrors(nameof(stockDto), ex);
                return BadRequest(ModelState);
            }

            stockDto = StockDto.Create(stock);

            return Created(GetResourceUrl(stock), stockDto);
        }

        /// <summary>
        /// Updates or creates a Stock.
        /// <para>Only <paramref name="stockDto"/>'s <see cref="StockDto.Name" /> will be taken into account for querying the Stock to be updated/created (<paramref name="id"/> <see cref="StockDto.Name" /> path segment is ignored);</para>
        /// <para>However, in order to guarantee data integrity, <paramref name="stockDto"/>'s <see cref="StockDto.Name" /> and <paramref name="id"/> path segment must be the same.</para>
        /// <para>Also, note that some properties (marked as read-only) cannot be updated.</para>
        ///	</summary>
        /// <param name="id">The Stock's Name to be updated/created.</param>
        /// <param name="stockDto">The Stock upsert info.</param>
        /// <response code="200">Updated the Stock with info from <paramref name="stockDto"/>.</response>
        /// <response code="201">Created the Stock from info in <paramref name="stockDto"/>.</response>
        /// <response code="400">Bad request.</response>
        [HttpPut("{id}")]
        [Consumes("application/json")]
        [ProducesResponseType(typeof(HttpError), 400)]
        [ProducesResponseType(typeof(StockDto), 200)]
        [ProducesResponseType(typeof(StockDto), 201)]
        public async Task<IActionResult> Put(string id, StockDto stockDto, CancellationToken cancellationToken)
        {
            // A missing body is thrown rather than turned into a bad request, unlike Post, which
            // passes a null model on to the service.
            if (stockDto == null) throw new ArgumentNullException(nameof(stockDto));

            string stockName = Uri.UnescapeDataString(id);
            Stock stock = stockDto.ToModel();

            // Captured before UpdateOrCreate runs, because the returned stock replaces this one;
            // the choice between 201 and 200 rests on this value only.
            bool isNew = stock.IsNew();

            // Checks the model itself before any service call, so a request failing these checks
            // or the name match never reaches UpdateOrCreate.
            ModelState.AddModelErrors(nameof(stockDto), stock);
            // Compares the unescaped stockName, so a name containing escaped characters in the path
            // matches the body's Name after unescaping.
            if (stock.Name != stockName) ModelState.AddReadOnlyMemberModelError(() => stockDto.Name);
            if (!ModelState.IsValid) return BadRequest(ModelState);

            try
            {
                stock = await stockService.UpdateOrCreate(Principal, stock, cancellationToken);
            }
            catch (ValidationException ex)
            {
                ModelState.AddModelErrors(nameof(stockDto), ex);
                return BadRequest(ModelState);
            }

            stockDto = StockDto.Create(stock);

            if (isNew) return Created(GetResourceUrl(stock), stockDto);
            return Ok(stockDto);

        }

        /// <summary>
        /// Deletes a Stock.
        ///	</summary>
        /// <param name="id">The Stock's Name to be deleted.</param>
        /// <response code="200">Deleted the Stock.</response>
        /// <response code="404">Stock not found.</response>
        [HttpDelete("{id}")]
        [ProducesResponseType(404)]
        [ProducesResponseType(typeof(StockDto), 200)]
        public async Task<IActionResult> Delete(string id, CancellationToken cancellationToken)
        {
            string stockName = Uri.UnescapeDataString(id);
            // The service returns the removed stock, or null when nothing matched, so the deleted
            // data can be echoed back with 200.
            Stock stock = await stockService.DeleteByName(Principal, stockName, cancellationToken);
            if (stock != null)
            {
                return Ok(StockDto.Create(stock));
            }
            else
            {
                return NotFound();
            }
        }


        /// <summary>
        /// Builds the Location header for 201 responses from the route of the Get action and the
        /// stock's id.
        /// </summary>
        string GetResourceUrl(Stock resource)
        {
            if (resource == null) throw new ArgumentNullException(nameof(resource));
            return Url.Action("Get", new { id = resource.GetId() });
        }
    }
}
