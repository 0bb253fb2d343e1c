using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using CyroRex.Data;
using CyroRex.Data.Extensions;
using CyroRex.Data.Querying;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.API.Core.Extensions;
using CyroRex.Portos.API.Core.Models.Queries;
using CyroRex.Portos.API.Extensions;
using CyroRex.Portos.API.ModelBinders;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Services;
using CyroRex.Validation;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.API.Controllers
{
	/// <summary>
	/// Exposes access to stock takings resource.
	/// </summary>
	[Authorize]
	[ApiVersion("1.0")]
	[ApiController]
	[Route("api/[controller]")]
	[Route("api/v{version:apiVersion}/[controller]")]
	[Produces("application/json")]
	public class StockTakingsController : CustomControllerBase
	{

		/// <summary>
		/// The mapper service.
		/// </summary>
		private readonly IMapper mapper;

		/// <summary>
		/// The stock taking service.
		/// </summary>
		private readonly IStockTakingService stockTakingService;

		/// <summary>
		/// Creates a new instance of <see cref="StockTakingsController"/>.
		/// </summary>
		/// <param name="mapper">The mapper service to be used.</param>
		/// <param name="stockTakingService">The stock taking service to be used.</param>
		public StockTakingsController(IMapper mapper, IStockTakingService stockTakingService)
		{
			this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
			this.stockTakingService = stockTakingService ?? throw new ArgumentNullException(nameof(stockTakingService));
		}

		/// <summary>
		/// Get the list of all stock takings.
		/// </summary>
		[HttpGet]
		[ProducesResponseType(typeof(QueryResultDto<StockTakingDto>), StatusCodes.Status200OK)]
		[ProducesResponseType(typeof(QueryCountResultDto), StatusCodes.Status200OK)]
		public async Task<IActionResult> GetAll(
			[FromQuery][ModelBinder(typeof(QueryFilterModelBinder))] StockTakingQueryFilter queryFilter,
			[FromQuery][ModelBinder] IncludeOptionsDto includeOpts,
			[FromQuery][ModelBinder] SortOptionsDto sortOpts,
			[FromQuery][ModelBinder] CountOptions countOpts,
			[FromQuery][ModelBinder] Pagination pagination,
			CancellationToken cancellationToken)
		{
			// A count request returns only the total and skips include, sort and item loading; the
			// filter still applies, so the count matches what the same filter would list.
			if (countOpts)
			{
				var count = await stockTakingService.Count(Principal, queryFilter, cancellationToken);
				return Ok(QueryCountResultDto.Create(count, pagination));
			}
			else
			{
				// Include and sort options name DTO members; they are translated to StockTaking
				// members through the mapper, and a missing option falls back to an empty one so
				// the query always has non-null include and sort objects.
				var include = includeOpts?.ToModel<StockTakingDto, StockTaking>(mapper) ?? new IncludeOptions<StockTaking>();
				var sort = sortOpts?.ToModel<StockTakingDto, StockTaking>(mapper) ?? new SortOptions<StockTaking>();
				var query = new StockTakingQuery(sort, include)
				{
					Filter = queryFilter,
					Pagination = pagination
				};
				var items = await stockTakingService.GetAll(Principal, query, cancellationToken);
				// Each returned item is turned into a DTO while the result wrapper is kept, so the
				// response still carries the paging data from the query.
				return Ok(items.Project(StockTakingDto.Create));
			}
			
		}

		/// <summary>Gets the stock taking identified by the provided <paramref name="id"/>.</summary>
		/// <param name="id">The stock taking identifier.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>
		///   <para>An instance of <see cref="IActionResult"/> representing the action result.</para>
		///   <para>If the stock taking is found, the result will be an instance of both <see cref="OkObjectResult"/> and <see cref="StockTakingDto"/>.</para>
		///   <para>If the stock taking is not found, the result will be an instance of <see cref="NotFoundObjectResult"/>.</para>
		/// </returns>
		[HttpGet("{id}")]
		[Consumes("application/json")]
		[ProducesResponseType(typeof(StockTakingDto), StatusCodes.Status200OK)]
		[ProducesResponseType(StatusCodes.Status404NotFound)]
		public async Task<IActionResult> Get(string id, CancellationToken cancellationToken)
		{
			StockTaking stockTaking = await stockTakingService.Get(Principal, id, cancellationToken);

			// A null result, whether the id is unknown or not visible to this principal, gives a
			// bare 404 with no body.
			if (stockTaking is object)
			{
				return Ok(StockTakingDto.Create(stockTaking));
			}

			return NotFound();
		}

		/// <summary>
		/// Creates a new <see cref="StockTaking"/>.
		/// </summary>
		/// <param name="stockTakingDto">The new stock taking data.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>
		/// <para>Returns an instance of <see cref="IActionResult" />.</para>
		/// <para>If the creation is successful, returns an instance of <see cref="CreatedResult" />.</para>
		/// <para>If the data validation fails, returns an instance of <see cref="BadRequestObjectResult" />.</para>
		/// </returns>
		[HttpPost]
		[Consumes("application/json")]
		[ProducesResponseType(typeof(StockTakingDto), StatusCodes.Status201Created)]
		[ProducesResponseType(typeof(System.Web.Http.HttpError), StatusCodes.Status400BadRequest)]
		public async Task<IActionResult> Post(StockTakingDto stockTakingDto, CancellationToken cancellationToken)
		{
			// A missing body yields a null model, which is passed on to the service unchanged; the
			// caller sees whatever the service raises for it.
			StockTaking stockTaking = stockTakingDto?.ToModel();

			try
			{
				stockTaking = await stockTakingService.Create(Principal, stockTaking, cancellationToken);
			}
			catch (ValidationException vex)
			{
				// Service validation failures are keyed under the parameter name so their paths
				// line up with the request body fields, the same as in Put.
				ModelState.AddModelErrors(nameof(stockTakingDto), vex);
				return BadRequest(ModelState);
			}

			// The DTO is rebuilt from what the service returned, so values set by the service,
			// such as the identifier, appear in the 201 body.
			stockTakingDto = StockTakingDto.Create(stockTaking);
			return Created(GetResourceUrl(stockTaking), stockTakingDto);
		}

		/// <summary>
		/// Updates an existing <see cref="StockTaking"/>.
		/// </summary>
		/// <param name="id">The stock taking identifier.</param>
		/// <param name="stockTakingDto">The updated stock taking data.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>
		/// <para>Returns an instance of <see cref="IActionResult" />.</para>
		/// <para>If the update is successful, returns an instance of <see cref="OkObjectResult" />.</para>
		/// <para>If the data validation fails, returns an instance of <see cref="BadRequestObjectResult" />.</para>
		/// </returns>
		[HttpPut("{id}")]
		[Consumes("application/json")]
		[ProducesResponseType(typeof(StockTakingDto), StatusCodes.Status200OK)]
		[ProducesResponseType(typeof(StockTakingDto), StatusCodes.Status201Created)]
		[ProducesResponseType(typeof(System.Web.Http.HttpError), StatusCodes.Status400BadRequest)]
		public async Task<IActionResult> Put(string id, StockTakingDto stockTakingDto, CancellationToken cancellationToken)
		{
			if (stockTakingDto is null)
			{
				throw new ArgumentNullException(nameof(stockTakingDto));
			}

			StockTaking stockTaking = stockTakingDto.ToModel();
			
			// Captured before the service call, because UpdateOrCreate may assign an identifier,
			// after which the model would no longer report itself as new; this flag alone picks
			// 201 over 200.
			bool isNew = stockTaking.IsNew();

			// Model validation errors are collected before the id check so a single 400 response
			// reports every problem at once rather than one at a time.
			ModelState.AddModelErrors(nameof(stockTakingDto), stockTaking);

			// Only a mismatch is rejected, and the error goes on the body's Id member, so clients
			// cannot rename a resource through PUT; an id taken from the route is never copied
			// onto the model.
			if (stockTaking.Id != id)
			{
				ModelState.AddReadOnlyMemberModelError<string>(() => stockTakingDto.Id);
			}

			// Nothing reaches the service while ModelState holds errors, including any left by
			// model binding earlier in the request.
			if (!ModelState.IsValid)
			{
				return BadRequest(ModelState);
			}

			try
			{
				stockTaking = await stockTakingService.UpdateOrCreate(Principal, stockTaking, cancellationToken);
			}
			catch (ValidationException vex)
			{
				ModelState.AddModelErrors(nameof(stockTakingDto), vex);
				return BadRequest(ModelState);
			}

			stockTakingDto = StockTakingDto.Create(stockTaking);

			if (isNew)
			{
				return Created(GetResourceUrl(stockTaking), stockTakingDto);
			}

			return Ok(stockTakingDto);
		}

		/// <summary>Deletes the <see cref="StockTaking"/> identified by the provided identifier <paramref name="id" />.</summary>
		/// <param name="id">The stock taking identifier.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>
		///   <para>An instance of <see cref="IActionResult"/> representing the action result.</para>
		///   <para>If the deletion is successful, the result will be an instance of both <see cref="OkObjectResult"/> and <see cref="StockTakingDto"/>.</para>
		///   <para>If the stock taking is not found, the result will be an instance of <see cref="NotFoundObjectResult"/>.</para>
		/// </returns>
		[HttpDelete("{id}")]
		[ProducesResponseType(typeof(StockTakingDto), StatusCodes.Status200OK)]
		[ProducesResponseType(StatusCodes.Status404NotFound)]
		public async Task<IActionResult> Delete(string id, CancellationToken cancellationToken)
		{
			// The service returns the removed entity, or null when nothing matched the id, which
			// turns into 404.
			StockTaking stockTaking = await stockTakingService.Delete(Principal, id, cancellationToken);

			if (stockTaking is object)
			{
				return Ok(StockTakingDto.Create(stockTaking));
			}

			return NotFound();
		}

		/// <summary>
		/// Gets the URL for the resource defined by <paramref name="resource"/>.
		/// </summary>
		/// <param name="resource">The stock taking resource.</param>
		/// <returns>The URL that points to the stock taking resoure.</returns>
		private string GetResourceUrl(StockTaking resource)
		{
			if (resource is null)
			{
				throw new ArgumentNullException(nameof(resource));
			}

			// The location is generated from the Get action's route, so renaming or re-routing Get
			// changes the URL sent in Created responses.
			return Url.Action(nameof(Get), new { id = resource.GetId() });
		}

	}

}
