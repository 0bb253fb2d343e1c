/*
 * Serves stock transfers through an authorized JSON API. Query strings and request bodies become
 * domain models, which go with the caller's Principal to IStockTransferService. The service's
 * returned models are mapped back to StockTransferDto. Reads return either a count or a sorted,
 * paged result. Writes turn a ValidationException into a 400 carrying ModelState errors. Create
 * responses carry a URL pointing at the Get action for the stored transfer's id.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using CyroRex.Data;
using CyroRex.Data.Extensions;
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Services;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.API.Core.Extensions;
using CyroRex.Portos.API.Core.Models.Queries;
using CyroRex.Portos.API.Extensions;
using CyroRex.Portos.API.ModelBinders;
using CyroRex.Validation;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using System.Linq;

namespace CyroRex.Portos.API.Controllers
{
    /// <summary>
    /// Both the plain and the versioned route templates reach the same actions, so each endpoint
    /// answers at two paths.
    /// </summary>
    [Authorize]
    [Produces("application/json")]
    [ApiController]
    [Route("api/[controller]")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiVersion("1.0")]
    public class StockTransfersController : CustomControllerBase
    {
        private readonly IMapper mapper;
        private readonly IStockTransferService stockTransferService;

        public StockTransfersController(IMapper mapper,
                                    IStockTransferService stockTransferService)
        {
            this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            this.stockTransferService = stockTransferService ?? throw new ArgumentNullException(nameof(stockTransferService));
        }

        [HttpGet]
        [ProducesResponseType(200, Type = typeof(QueryResultDto<StockTransferDto>))]
        [ProducesResponseType(200, Type = typeof(QueryCountResultDto))]
        public async Task<IActionResult> GetAll([FromQuery][ModelBinder(typeof(QueryFilterModelBinder))] StockTransferQueryFilter queryFilter,
                                                [FromQuery][ModelBinder] IncludeOptionsDto includeOpts,
                                                [FromQuery][ModelBinder] SortOptionsDto sortOpts,
                                                [FromQuery][ModelBinder] CountOptions countOpts,
                                                [FromQuery][ModelBinder] Pagination pagination,
                                                CancellationToken cancellationToken)
        {
            // CountOptions is used directly as a condition here. When it is true, only the number
            // of transfers matching the filter is returned, and the pagination is echoed in
            // QueryCountResultDto. The include and sort options are not used on this path.
            if (countOpts)
            {
                var count = await stockTransferService.Count(Principal, queryFilter, cancellationToken);
                return Ok(QueryCountResultDto.Create(count, pagination));
            }

            // Absent include or sort options fall back to empty defaults, so the query is always
            // built. Options that are present are converted through the mapper from
            // StockTransferDto terms to StockTransfer terms.
            var includeOptions = includeOpts?.ToModel<StockTransferDto, StockTransfer>(mapper) ?? new IncludeOptions<StockTransfer>();
            var sortOptions = sortOpts?.ToModel<StockTransferDto, StockTransfer>(mapper) ?? new SortOptions<StockTransfer>();

            var query = new StockTransferQuery(sortOptions, includeOptions)
            {
                Filter = queryFilter,
                Pagination = pagination
            };

            var result = await stockTransferService.GetAll(Principal, query, cancellationToken);
            // Each transfer in the service result is converted with StockTransferDto.Create before
            // it is returned.
            return Ok(result.Project(StockTransferDto.Create));
        }

        [HttpGet("{id}")]
        [Consumes("application/json")]
        [ProducesResponseType(200, Type = typeof(StockTransferDto))]
        [ProducesResponseType(404)]
        public async Task<IActionResult> Get(string id, CancellationToken cancellationToken)
        {
            var stockTransfer = await stockTransferService.Get(Principal, id, cancellationToken);
            // A null from the service means no transfer matched the id for this Principal, which
            // gives a 404.
            if (stockTransfer != null)
            {
                return Ok(StockTransferDto.Create(stockTransfer));
            }

            return NotFound();
        }

        [HttpPost]
        [Consumes("application/json")]
        [ProducesResponseType(201, Type = typeof(StockTransferDto))]
        [ProducesResponseType(400, Type = typeof(HttpError))]
        public async Task<IActionResult> Post(StockTransferDto stockTransferDto, CancellationToken cancellationToken)
        {
            var stockTransfer = stockTransferDto?.ToModel();

            try
            {
                // The service's returned transfer replaces the input, so the response body and the
                // resource URL both reflect what the service produced.
                stockTransfer = await stockTransferService.Create(Principal, stockTransfer, cancellationToken);
            }
            catch (ValidationException ex)
            {
                ModelState.AddModelErrors(nameof(stockTransferDto), ex);
                return BadRequest(ModelState);
            }

            stockTransferDto = StockTransferDto.Create(stockTransfer);
            return Created(GetResourceUrl(stockTransfer), stockTransferDto);
        }

        [HttpPut("{id}")]
        [ProducesResponseType(200, Type = typeof(StockTransferDto))]
        [ProducesResponseType(201, Type = typeof(StockTransferDto))]
        [ProducesResponseType(400, Type = typeof(HttpError))]
        [Consumes("application/json")]
        public async Task<IActionResult> Put(string id, StockTransferDto stockTransferDto, CancellationToken cancellationToken)
        {
            // Unlike Post, a missing body here throws instead of being passed to the service.
            if (stockTransferDto == null) throw new ArgumentNullException(nameof(stockTransferDto));

            var stockTransfer = stockTransferDto.ToModel();
            // isNew is taken from the incoming model before the service call. It later picks 201
            // Created over 200 OK, based on the request rather than on the returned model.
            var isNew = stockTransfer.IsNew();

            // The model's own validation errors are collected first, then any id mismatch is
            // added. The caller therefore sees every problem in a single 400.
            ModelState.AddModelErrors(nameof(stockTransferDto), stockTransfer);

            // The comparison is an exact string match. For example, a PUT to
            // api/StockTransfers/abc whose body has Id "ABC" is rejected as an attempt to change a
            // read-only Id.
            if (stockTransfer.Id != id) ModelState.AddReadOnlyMemberModelError(() => stockTransferDto.Id);

            if (!ModelState.IsValid) return BadRequest(ModelState);          

            try
            {
                stockTransfer = await stockTransferService.UpdateOrCreate(Principal, stockTransfer, cancellationToken);
            }
            catch (ValidationException ex)
            {
                ModelState.AddModelErrors(nameof(stockTransferDto), ex);
                return BadRequest(ModelState);
            }

            stockTransferDto = StockTransferDto.Create(stockTransfer);
            if (isNew) return Created(GetResourceUrl(stockTransfer), stockTransferDto);

            return Ok(stockTransferDto);
        }

        [HttpDelete("{id}")]
        [ProducesResponseType(200, Type = typeof(StockTransferDto))]
        [ProducesResponseType(404)]
        public async Task<IActionResult> Delete(string id, CancellationToken cancellationToken)
        {
            // The service returns the deleted transfer, which becomes the response body. A null
            // result means nothing was deleted and gives a 404.
            var stockTransfer = await stockTransferService.Delete(Principal, id, cancellationToken);
            if (stockTransfer != null)
            {
                return Ok(StockTransferDto.Create(stockTransfer));
            }

            return NotFound();
        }

        private string GetResourceUrl(StockTransfer resource)
        {
            if (resource is null) throw new ArgumentNullException(nameof(resource));

            // The URL is built from the Get action's route and the resource's id, so it follows
            // whichever route template the framework selects for Get.
            return Url.Action(nameof(Get), new { id = resource.GetId() });
        }
    }
}
