/*
 * Exposes versioned REST endpoints for companies. Each endpoint turns request DTOs into Company
 * models, passes them with the caller's principal to the company service, and maps the results
 * back to CompanyDto. Listing either returns only a count or builds a CompanyQuery from the
 * filter, include, sort and pagination options. Validation exceptions from the service become 400
 * responses through the base class's BadRequest. Create responses carry a URL built from the Get
 * action.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using CyroRex.Data;
using CyroRex.Data.Extensions;
using CyroRex.Data.Querying;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.API.Core.Extensions;
using CyroRex.Portos.API.Core.Models.Queries;
using CyroRex.Portos.API.Extensions;
using CyroRex.Portos.API.ModelBinders;
using CyroRex.mPOS.Core.Services;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.DTOs;

namespace CyroRex.Portos.API.Controllers
{
	[Authorize]
	[ApiVersion("1.0")]
	[ApiController]
	[Route("api/[controller]")]
	[Route("api/v{version:apiVersion}/[controller]")]
	[Produces("application/json")]
	public class CompaniesController : CustomControllerBase
	{
		private readonly IMapper mapper;
		private readonly ICompanyService companyService;

		public CompaniesController(IMapper mapper, ICompanyService companyService)
		{
			// Both dependencies are required, so a missing one fails when the controller is
			// constructed rather than on a later request.
			this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
			this.companyService = companyService ?? throw new ArgumentNullException(nameof(companyService));
		}

		// GET api/[controller]
		[HttpGet]
		[ProducesResponseType(typeof(QueryCountResultDto), 200)]
		[ProducesResponseType(typeof(QueryResultDto<CompanyDto>), 200)]
		public async Task<IActionResult> GetAll(
			[FromQuery][ModelBinder(typeof(QueryFilterModelBinder))] CompanyQueryFilter queryFilter,
			[FromQuery][ModelBinder] IncludeOptionsDto includeOpts,
			[FromQuery][ModelBinder] SortOptionsDto sortOpts,
			[FromQuery][ModelBinder] CountOptions countOpts,
			[FromQuery][ModelBinder] Pagination pagination,
			CancellationToken cancellationToken)
		{
			// countOpts is used directly as the condition. When it is true, only the count runs
			// and the include, sort and paging setup is skipped. Pagination is still passed so the
			// count result can carry it.
			if (countOpts)
			{
				var count = await companyService.Count(Principal, queryFilter, cancellationToken);

				return Ok(QueryCountResultDto.Create(count, pagination));
			}
            
			// If the client sends no include or sort options, empty Company options are used, so
			// the query always gets non-null settings. DTO member names are translated to Company
			// members through the mapper.
			IncludeOptions includeOptions = includeOpts?.ToModel<CompanyDto, Company>(mapper) ?? new IncludeOptions<Company>();
			SortOptions sortOptions = sortOpts?.ToModel<CompanyDto, Company>(mapper) ?? new SortOptions<Company>();
			var query = new CompanyQuery(sortOptions, includeOptions)
			{
				Filter = queryFilter,
				Pagination = pagination,
			};
			var queryResult = await companyService.GetAll(Principal, query, cancellationToken);
			// Each Company in the result is converted with CompanyDto.Create, while the result's
			// other data stays with the projected result.
			return Ok(queryResult.Project<Company, CompanyDto>(CompanyDto.Create));
		}

		[HttpGet("{id}")]
		[Consumes("application/json")]
		[ProducesResponseType(404)]
		[ProducesResponseType(typeof(CompanyDto), 200)]
		public async Task<IActionResult> Get(string id, CancellationToken cancellationToken)
		{
			var company = await companyService.Get(Principal, id, cancellationToken);
			if (company != null)
			{
				return Ok(CompanyDto.Create(company));
			}
			// A null from the service becomes the base class's NotFoundResultEx rather than the
			// framework's 404.
			return NotFound();
		}

		[HttpPost]
		[Consumes("application/json")]
		[ProducesResponseType(typeof(System.Web.Http.HttpError), 400)]
		[ProducesResponseType(typeof(CompanyDto), 201)]
		public async Task<IActionResult> Post(CompanyDto companyDto, CancellationToken cancellationToken)
		{
			// A null body gives a null company, which is handed to the service as is. Only a
			// ValidationException becomes a 400; any other exception propagates.
			var company = companyDto?.ToModel();
			try
			{
				company = await companyService.Create(Principal, company, cancellationToken);
			}
			catch (CyroRex.Validation.ValidationException ex)
			{
				ModelState.AddModelErrors(nameof(companyDto), ex);
				return BadRequest(ModelState);
			}

			companyDto = CompanyDto.Create(company);

			return Created(
				GetResourceUrl(company),
				companyDto);
		}

		[HttpPut("{id}")]
		[Consumes("application/json")]
		[ProducesResponseType(typeof(System.Web.Http.HttpError), 400)]
		[ProducesResponseType(typeof(CompanyDto), 200)]
		[ProducesResponseType(typeof(CompanyDto), 201)]
		public async Task<IActionResult> Put(string id, CompanyDto companyDto, CancellationToken cancellationToken)
		{
			if (companyDto == null)
				throw new ArgumentNullException(nameof(companyDto));

			var company = companyDto.ToModel();
			// Errors from the mapped model are recorded and checked before the update runs.
			ModelState.AddModelErrors(nameof(companyDto), company);
			// The route id must equal the body's Id. A mismatch is recorded as an error on the
			// read-only Id member, so the request is rejected instead of using either value.
			if (company.Id != id)
				ModelState.AddReadOnlyMemberModelError(() => companyDto.Id);
			if (!ModelState.IsValid)
				return BadRequest(ModelState);

			// Newness is read from the submitted model before the service call. It decides between
			// a 201 with a location and a 200.
			var isNew = company.IsNew();
			try
			{
				company = await companyService.UpdateOrCreate(Principal, company, cancellationToken);
			}
			catch (CyroRex.Validation.ValidationException ex)
			{
				ModelState.AddModelErrors(nameof(companyDto), ex);
				return BadRequest(ModelState);
			}

			companyDto = CompanyDto.Create(company);

			if (isNew)
				return Created(GetResourceUrl(company), companyDto);
			return Ok(companyDto);
		}

		[HttpDelete("{id}")]
		[ProducesResponseType(404)]
		[ProducesResponseType(typeof(CompanyDto), 200)]
		public async Task<IActionResult> Delete(string id, CancellationToken cancellationToken)
		{
			var company = await companyService.Delete(Principal, id, cancellationToken);
			if (company != null)
			{
				return Ok(CompanyDto.Create(company));
			}
			return NotFound();
		}

		private string GetResourceUrl(Company resource)
		{
			if (resource == null)
				throw new ArgumentNullException(nameof(resource));

			// The location is generated from the Get action's route, using the company's id as the
			// route value.
			return Url.Action(nameof(Get), new { id = resource.GetId() });
		}
	}
}
