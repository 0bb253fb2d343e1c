/*
 * Serves HTTP endpoints that list, count, fetch, create, upsert and delete currencies addressed by
 * a label taken from the URL, handing each operation to the currency service together with the
 * controller's Principal. Incoming DTOs are converted to Currency models before the service call,
 * and returned models are converted back to CurrencyDto for the response. ValidationException from
 * the service on create or upsert becomes model-state errors and a 400 response. Created responses
 * carry a location built from the Get action's route.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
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

namespace CyroRex.Portos.API.Controllers
{
    [Authorize]
    [ApiVersion("1.0")]
    [ApiController]
    [Route("api/[controller]")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [Produces("application/json")]
    public class CurrenciesController : CustomControllerBase
    {
        private readonly IMapper mapper;
        private readonly ICurrencyService currencyService;

        public CurrenciesController(
            IMapper mapper,
            ICurrencyService currencyService)
        {
            // Null dependencies fail at construction rather than at the first request that uses
            // them.
            this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            this.currencyService = currencyService ?? throw new ArgumentNullException(nameof(currencyService));
        }

        /// <summary>
        /// Gets all resources.
        /// </summary>
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(QueryCountResultDto))]
        [ProducesResponseType(200, Type = typeof(QueryResultDto<CurrencyDto>))]
        public async Task<IActionResult> GetAll(
            [FromQuery][ModelBinder(typeof(QueryFilterModelBinder))] CurrencyQueryFilter queryFilter,
            [FromQuery][ModelBinder] IncludeOptionsDto includeOpts,
            [FromQuery][ModelBinder] SortOptionsDto sortOpts,
            [FromQuery][ModelBinder] CountOptions countOpts,
            [FromQuery][ModelBinder] Pagination pagination,
            CancellationToken cancellationToken)
        {
            // When count options are bound and true, only the count is returned; include and sort
            // options are never built, and pagination is passed along only to shape the count
            // result.
            if (countOpts)
            {
                long count = await currencyService.Count(Principal, queryFilter, cancellationToken);
                return Ok(QueryCountResultDto.Create(count, pagination));
            }

            // Include and sort options are mapped from CurrencyDto member names to Currency
            // through the mapper; when none are bound, empty defaults keep the query's options
            // non-null.
            var includeOptions = includeOpts?.ToModel<CurrencyDto, Currency>(mapper) ?? new IncludeOptions<Currency>();
            var sortOptions = sortOpts?.ToModel<CurrencyDto, Currency>(mapper) ?? new SortOptions<Currency>();
            var query = new CurrencyQuery(sortOptions, includeOptions) { Filter = queryFilter, Pagination = pagination };

            IQueryResult<Currency> entities = await currencyService.GetAll(Principal, query, cancellationToken);

            // Each Currency in the result is converted with CurrencyDto.Create, keeping the query
            // result's shape.
            QueryResultDto<CurrencyDto> entitiesDto = entities.Project(CurrencyDto.Create);

            return Ok(entitiesDto);
        }

        /// <summary>
        /// Gets the resource with the specified identifier.
        /// </summary>
        [HttpGet("{id}")]
        [Consumes("application/json")]
        [ProducesResponseType(200, Type = typeof(Currency))]
        [ProducesResponseType(404)]
        public async Task<IActionResult> Get(string id, CancellationToken cancellationToken)
        {
            // The route segment is unescaped so that labels with reserved characters can be
            // addressed, for example "US%20D" becomes "US D" before the lookup.
            string currencyLabel = Uri.UnescapeDataString(id);

            Currency currency = await currencyService.GetByLabel(Principal, currencyLabel, cancellationToken);

            if (currency != null)
            {
                CurrencyDto currencyDto = CurrencyDto.Create(currency);

                return Ok(currencyDto);
            }

            return NotFound();
        }

        /// <summary>
        /// Adds the specified resource.
        /// </summary>
        [HttpPost]
        [Consumes("application/json")]
        [ProducesResponseType(201, Type = typeof(CurrencyDto))]
        [ProducesResponseType(400, Type = typeof(HttpError))]
        public async Task<IActionResult> Post(CurrencyDto currencyDto, CancellationToken cancellationToken)
        {
            // A missing body gives a null model, which is still passed to the service rather than
            // rejected here.
            Currency currency = currencyDto?.ToModel();

            try
            {
                currency = await currencyService.Create(Principal, currency, cancellationToken);
            }
            catch (ValidationException exception)
            {
                // Errors are recorded under the key "currencyDto" so clients can relate them to
                // the request body.
                ModelState.AddModelErrors(nameof(currencyDto), exception);

                return BadRequest(ModelState);
            }

            currencyDto = CurrencyDto.Create(currency);

            return Created(GetResourceUrl(currency), currencyDto);
        }

        /// <summary>
        /// Updates the resource with the specified identifier or adds a new if it does not exist.
        /// </summary>
        [HttpPut("{id}")]
        [Consumes("application/json")]
        [ProducesResponseType(200, Type = typeof(CurrencyDto))]
        [ProducesResponseType(201, Type = typeof(CurrencyDto))]
        [ProducesResponseType(400, Type = typeof(HttpError))]
        public async Task<IActionResult> Put(string id, CurrencyDto currencyDto, CancellationToken cancellationToken)
        {
            // Unlike Post, a missing body here throws instead of reaching the service.
            if (currencyDto == null)
                throw new ArgumentNullException(nameof(currencyDto));

            string currencyLabel = Uri.UnescapeDataString(id);
            Currency currency = currencyDto.ToModel();

            // Model validation errors and the label check below both accumulate in ModelState, so
            // a single 400 reports all problems found before the service is called.
            ModelState.AddModelErrors(nameof(currencyDto), currency);

            // The label is the resource's address and cannot be changed by PUT: a request to /EUR
            // whose body has label "USD" is rejected as a read-only member error.
            if (currency.Label != currencyLabel)
                ModelState.AddReadOnlyMemberModelError(() => currencyDto.Label);

            if (!ModelState.IsValid)
                return BadRequest(ModelState);

            // Read from the model as sent, before the service call, to choose between 201 with a
            // location and 200.
            bool isNew = currency.IsNew();

            try
            {
                currency = await currencyService.UpdateOrCreate(Principal, currency, cancellationToken);
            }
            catch (ValidationException exception)
            {
                ModelState.AddModelErrors(nameof(currencyDto), exception);

                return BadRequest(ModelState);
            }

            currencyDto = CurrencyDto.Create(currency);

            return isNew
                ? (IActionResult)Created(GetResourceUrl(currency), currencyDto)
                : Ok(currencyDto);
        }

        /// <summary>
        /// Deletes the resource with the specified identifier.
        /// </summary>
        [HttpDelete("{id}")]
        [ProducesResponseType(200, Type = typeof(CurrencyDto))]
        [ProducesResponseType(404)]
        public async Task<IActionResult> Delete(string id, CancellationToken cancellationToken)
        {
            string currencyLabel = Uri.UnescapeDataString(id);

            // A null result means no currency had that label, which is reported as 404.
            Currency currency = await currencyService.DeleteByLabel(Principal, currencyLabel, cancellationToken);

            if (currency != null)
            {
                CurrencyDto currencyDto = CurrencyDto.Create(currency);

                return Ok(currencyDto);
            }

            return NotFound();
        }

        /// <summary>
        /// Builds the URL of the Get action for the resource, using its GetId value as the id route
        /// value; a null resource throws.
        /// </summary>
        private string GetResourceUrl(Currency resource)
        {
            if (resource == null)
                throw new ArgumentNullException(nameof(resource));

            var routeValues = new { id = resource.GetId() };

            return Url.Action(nameof(Get), routeValues);
        }
    }
}
