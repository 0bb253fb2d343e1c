/*
 * Exposes stock transfer numberings over REST as list, count, read, create, upsert and delete,
 * passing every request to the numbering service together with the caller's Principal. Ids in
 * routes are labels that are URL-unescaped before use. The service's validation failures become
 * 400 responses carrying ModelState errors. Create and the create side of the upsert answer 201,
 * with a location that GetResourceUrl builds by pointing back at Get.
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
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;

namespace CyroRex.Portos.API.Controllers
{
    /// <summary>
    /// No action here opts out of the class-level Authorize, so each one requires an authenticated
    /// user. The two Route attributes serve the same actions under both unversioned and versioned
    /// paths.
    /// </summary>
    [Authorize]
    [ApiVersion("1.0")]
    [ApiController]
    [Route("api/[controller]")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [Produces("application/json")]
    public sealed class StockTransferNumberingsController : CustomControllerBase
    {
        #region Private Members

        /// <summary>
        /// Used only in GetAll, to turn DTO-level include and sort options into options on the
        /// StockTransferNumbering model.
        /// </summary>
        private readonly IMapper mapper;
        private readonly IStockTransferNumberingService stockTransferNumberingService;

        #endregion Private Members



        #region Constructors

        /// <summary>
        /// A missing dependency throws here, when the controller is constructed, rather than on the
        /// first call that needs it.
        /// </summary>
        public StockTransferNumberingsController(IMapper mapper, IStockTransferNumberingService stockTransferNumberingService)
        {
            this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            this.stockTransferNumberingService = stockTransferNumberingService ?? throw new ArgumentNullException(nameof(stockTransferNumberingService));
        }

        #endregion Constructors



        #region GetAll

        // GET api/<controller>
        [HttpGet]
        [ProducesResponseType(typeof(QueryResultDto<StockTransferNumberingDto>), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(QueryCountResultDto), (int)HttpStatusCode.OK)]
        public async Task<IActionResult> GetAll
        (
            [FromQuery][ModelBinder(typeof(QueryFilterModelBinder))] StockTransferNumberingQueryFilter queryFilter,
            [FromQuery][ModelBinder] IncludeOptionsDto includeOpts,
            [FromQuery][ModelBinder] SortOptionsDto sortOpts,
            [FromQuery][ModelBinder] CountOptions countOpts,
            [FromQuery][ModelBinder] Pagination pagination,
            CancellationToken cancellationToken
        )
        {
            // countOpts is tested as a boolean. When it is set, only the total goes back, wrapped
            // with the pagination, and the include, sort and listing work is skipped.
            if (countOpts)
            {
                long count = await stockTransferNumberingService.Count(Principal, queryFilter, cancellationToken);
                return Ok(QueryCountResultDto.Create(count, pagination));
            }

            // Absent include or sort parameters fall back to empty option objects, so the query
            // built below never holds null options.
            var includeOptions = includeOpts?.ToModel<StockTransferNumberingDto, StockTransferNumbering>(mapper) ?? new IncludeOptions<StockTransferNumbering>();
            var sortOptions = sortOpts?.ToModel<StockTransferNumberingDto, StockTransferNumbering>(mapper) ?? new SortOptions<StockTransferNumbering>();
            var query = new StockTransferNumberingQuery(sortOptions, includeOptions)
            {
                Filter = queryFilter,
                Pagination = pagination
            };
            // The query carries the bound filter and pagination unchanged. The service applies
            // them under the caller's Principal.
            var queryResult = await stockTransferNumberingService.GetAll(Principal, query, cancellationToken);
            // Project maps each returned model through StockTransferNumberingDto.Create, so the
            // response keeps the result's shape but holds DTOs.
            return Ok(queryResult.Project(StockTransferNumberingDto.Create)); // 200
        }

        #endregion GetAll

        #region Get

        // GET api/<controller>/<id>
        [HttpGet("{id}")]
        [ProducesResponseType(typeof(StockTransferNumberingDto), (int)HttpStatusCode.OK)]
        [ProducesResponseType((int)HttpStatusCode.NotFound)]
        [Consumes("application/json")]
        public async Task<IActionResult> Get(string id, CancellationToken cancellationToken)
        {
            // The route segment is unescaped before lookup, so a request for "A%2FB" searches for
            // the label "A/B".
            var stockTransferNumberingLabel = Uri.UnescapeDataString(id);
            var stockTransferNumbering = await stockTransferNumberingService.Get(Principal, stockTransferNumberingLabel, cancellationToken);
            // A null from the service becomes a 404, with no body.
            if (stockTransferNumbering != null)
            {
                return Ok(StockTransferNumberingDto.Create(stockTransferNumbering)); // 200
            }

            return NotFound(); // 404
        }

        #endregion Get

        #region Create

        // POST api/<controller>
        [HttpPost]
        [ProducesResponseType(typeof(StockTransferNumberingDto), (int)HttpStatusCode.Created)]
        [ProducesResponseType(typeof(HttpError), (int)HttpStatusCode.BadRequest)]
        [Consumes("application/json")]
        public async Task<IActionResult> Post(StockTransferNumberingDto stockTransferNumberingDto, CancellationToken cancellationToken)
        {
            if (stockTransferNumberingDto == null)
                throw new ArgumentNullException(nameof(stockTransferNumberingDto));

            var stockTransferNumbering = stockTransferNumberingDto?.ToModel();
            // The service can reject the model with a ValidationException. Its errors are attached
            // under the DTO parameter's name, and a 400 goes back instead of a 201.
            try
            {
                stockTransferNumbering = await stockTransferNumberingService.Create(Principal, stockTransferNumbering, cancellationToken);
            }
            catch (ValidationException vEx)
            {
                ModelState.AddModelErrors(nameof(stockTransferNumberingDto), vEx);
                return BadRequest(ModelState);
            }

            // The location and the response body come from the model the service returned, so they
            // reflect the stored id and values rather than the request.
            string url = GetResourceUrl(stockTransferNumbering);
            stockTransferNumberingDto = StockTransferNumberingDto.Create(stockTransferNumbering);
            return Created(url, stockTransferNumberingDto);
        }

        #endregion Create

        #region Update

        // PUT api/<controller>/132
        [HttpPut("{id}")]
        [ProducesResponseType(typeof(StockTransferNumberingDto), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(StockTransferNumberingDto), (int)HttpStatusCode.Created)]
        [ProducesResponseType(typeof(HttpError), (int)HttpStatusCode.BadRequest)]
        [Consumes("application/json")]
        public async Task<IActionResult> Put(string id, StockTransferNumberingDto stockTransferNumberingDto, CancellationToken cancellationToken)
        {
            if (stockTransferNumberingDto == null)
                throw new ArgumentNullException(nameof(stockTransferNumberingDto));

            // The unescaped route label must equal the Id in the body. A PUT to .../X whose body
            // has Id "Y" records a read-only-member error and returns 400 before the service is
            // called.
            var stockTransferNumberingLabel = Uri.UnescapeDataString(id);
            var stockTransferNumbering = stockTransferNumberingDto.ToModel();

            // Validate Result Model
            ModelState.AddModelErrors(nameof(stockTransferNumberingDto), stockTransferNumbering);

            // Invalid primary key
            if (stockTransferNumbering.Id != stockTransferNumberingLabel)
                ModelState.AddReadOnlyMemberModelError(() => stockTransferNumberingDto.Id);

            // Bad Request Result (400)
            if (!ModelState.IsValid)
                return BadRequest(ModelState);

            // Update Model
            var isNew = stockTransferNumbering.IsNew();
            // The isNew flag is read before this call, and it later picks the response: 201 with a
            // location, or 200.
            try
            {
                // UpdateOrCreate either replaces the record with this id or creates it. Its
                // ValidationException is handled the same way as in Post.
                stockTransferNumbering = await stockTransferNumberingService.UpdateOrCreate(Principal, stockTransferNumbering, cancellationToken);
            }
            catch (ValidationException vEx)
            {
                ModelState.AddModelErrors(nameof(stockTransferNumberingDto), vEx);
                return BadRequest(ModelState);
            }

            // Project Updated Model to DTO
            stockTransferNumberingDto = StockTransferNumberingDto.Create(stockTransferNumbering);

            // Result Created
            if (isNew)
                return Created(GetResourceUrl(stockTransferNumbering), stockTransferNumberingDto);

            // Result Ok (200)
            return Ok(stockTransferNumberingDto);
        }

        #endregion Update

        #region Delete

        // DELETE api/<controller>/<id>
        [HttpDelete("{id}")]
        [ProducesResponseType(typeof(StockTransferNumberingDto), (int)HttpStatusCode.OK)]
        [ProducesResponseType((int)HttpStatusCode.NotFound)]
        public async Task<IActionResult> Delete(string id, CancellationToken cancellationToken)
        {
            // The label is unescaped in the same way as in Get, so the same encoded id addresses
            // the same record.
            var stockTransferNumberingLabel = Uri.UnescapeDataString(id);
            var stockTransferNumbering = await stockTransferNumberingService.Delete(Principal, stockTransferNumberingLabel, cancellationToken);
            // The service hands back the deleted record, which is echoed in the 200 body. A null
            // means nothing matched and gives a 404.
            if (stockTransferNumbering != null)
            {
                return Ok(StockTransferNumberingDto.Create(stockTransferNumbering)); // 200
            }

            return NotFound(); // 404
        }

        #endregion Delete

        #region Auxiliar Methods

        /// <summary>
        /// Builds the Created location by asking routing for the Get action with the resource's id
        /// as its route value. A null resource throws before any URL is built.
        /// </summary>
        private string GetResourceUrl(StockTransferNumbering resource)
        {
            if (resource == null)
                throw new ArgumentNullException(nameof(resource));

            return Url.Action("Get", new { id = resource.GetId() });
        }

        #endregion Auxiliar Methods
    }
}
