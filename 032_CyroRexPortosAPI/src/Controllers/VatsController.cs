/*
 * Serves VAT entries over HTTP under api/Vats and its versioned route, keyed by a byte category,
 * and forwards each operation with the caller's Principal to the injected VAT service. VatDto
 * request bodies are converted to Vat models with ToModel before they reach the service, and
 * results are turned back into VatDto. GetAll returns either a count or a page from a VatQuery
 * whose include and sort options are mapped from DTO to model names. Put checks the model and the
 * route category before saving, and any ValidationException from the service becomes a 400 with
 * ModelState errors.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

using AutoMapper;

using CyroRex.Data;
using CyroRex.Data.Extensions;
using CyroRex.Data.Querying;

using CyroRex.Common;
using CyroRex.Common.Extensions;

using CyroRex.Math;
using CyroRex.mPOS.Core;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Services;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.API.Extensions;
using CyroRex.Portos.API.Core.Extensions;
using CyroRex.Portos.API.Core.Models.Queries;
using CyroRex.Portos.API.ModelBinders;
using CyroRex.Validation;

namespace CyroRex.Portos.API.Controllers
{
	/// <summary>
	/// Controller to perform CRUD operations on the <see cref="Vat"/>.
	/// </summary>
	[Authorize]
	[ApiVersion("1.0")]
	[ApiController]
	[Route("api/[controller]")]
	[Route("api/v{version:apiVersion}/[controller]")]
	[Produces("application/json")]
	public class VatsController : CustomControllerBase
	{
		/// <summary>
		/// Used only in GetAll, to translate include and sort option names from VatDto to Vat.
		/// </summary>
		private readonly IMapper mapper;
		private readonly IVatService vatService;

		public VatsController(
			IMapper mapper,
			IVatService vatService)
		{
			this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
			this.vatService = vatService ?? throw new ArgumentNullException(nameof(vatService));
		}

		[HttpGet]
		[ProducesResponseType(typeof(QueryCountResultDto), 200)]
		[ProducesResponseType(typeof(QueryResultDto<VatDto>), 200)]
		public async Task<IActionResult> GetAll(
			[FromQuery][ModelBinder(typeof(QueryFilterModelBinder))] VatQueryFilter queryFilter,
			[FromQuery][ModelBinder] IncludeOptionsDto includeOpts,
			[FromQuery][ModelBinder] SortOptionsDto sortOpts,
			[FromQuery][ModelBinder] CountOptions countOpts,
			[FromQuery][ModelBinder] Pagination pagination,
			System.Threading.CancellationToken cancellationToken)
		{
			// When counting is requested, only the count is returned and no include, sort or query
			// objects are built.
			if (countOpts)
			{
				var itemsCount = await vatService.Count(Principal, queryFilter, cancellationToken);
				return Ok(QueryCountResultDto.Create(itemsCount, pagination));
			}

			// Null option objects are replaced with empty ones, so the mapping always runs on an
			// instance.
			var include = (includeOpts ?? new IncludeOptionsDto()).ToModel<VatDto, Vat>(mapper);
			var sort = (sortOpts ?? new SortOptionsDto()).ToModel<VatDto, Vat>(mapper);

			var query = new VatQuery(sort, include)
			{
				Filter = queryFilter,
				Pagination = pagination
			};

			var vats = await vatService.GetAll(Principal, query, cancellationToken);
			return Ok(vats.Project(VatDto.Create));
		}

		[HttpGet("{id}")]
		[Consumes("application/json")]
		[ProducesResponseType(typeof(VatDto), 200)]
		[ProducesResponseType(404)]
		public async Task<IActionResult> Get(
			byte id,
			CancellationToken cancellationToken)
		{
			// The route id binds as a byte, so a category lies between 0 and 255; a null result
			// becomes a 404.
			var vat = await vatService.GetByCategory(Principal, id, cancellationToken);

			if (vat != null)
			{
				return Ok(VatDto.Create(vat));
			}

			return NotFound();
		}

		[HttpPost]
		[Consumes("application/json")]
		[ProducesResponseType(typeof(VatDto), 201)]
		[ProducesResponseType(typeof(System.Web.Http.HttpError), 400)]
		public async Task<IActionResult> Post(
			VatDto vatDto,
			CancellationToken cancellationToken)
		{
			var vat = vatDto?.ToModel();

			try
			{
				// The Vat returned by the service replaces the local one, so the response body and
				// Location URL reflect what the service produced.
				vat = await vatService.Create(Principal, vat, cancellationToken);
			}
			catch (ValidationException exception)
			{
				ModelState.AddModelErrors(nameof(vatDto), exception);
				return BadRequest(ModelState);
			}

			vatDto = VatDto.Create(vat);

			return Created(GetResourceUrl(vat), vatDto);
		}

		[HttpPut("{id}")]
		[Consumes("application/json")]
		[ProducesResponseType(typeof(VatDto), 200)]
		[ProducesResponseType(typeof(VatDto), 201)]
		[ProducesResponseType(typeof(System.Web.Http.HttpError), 400)]
		public async Task<IActionResult> Put(
			byte id,
			VatDto vatDto,
			CancellationToken cancellationToken)
		{
			if (vatDto == null)
				throw new ArgumentNullException(nameof(vatDto));

			var vat = vatDto.ToModel();
			// isNew is taken from the converted model before saving and later decides between 201
			// and 200.
			var isNew = vat.IsNew();

			// Errors found on the converted model are collected first, so the category check below
			// can add to the same 400 response.
			ModelState.AddModelErrors(nameof(vatDto), vat);

			// The body's category must match the route, so PUT api/Vats/3 with Category 5 is
			// rejected as an attempt to change a read-only member.
			if (vat.Category != id)
				ModelState.AddReadOnlyMemberModelError(() => vatDto.Category);

			// Nothing is sent to the service while ModelState holds any error.
			if (!ModelState.IsValid)
				return BadRequest(ModelState);

			try
			{
				vat = await vatService.UpdateOrCreate(Principal, vat, cancellationToken);
			}
			catch (ValidationException exception)
			{
				// Validation failures raised by the service are reported under the vatDto key in
				// the same way as model errors.
				ModelState.AddModelErrors(nameof(vatDto), exception);
				return BadRequest(ModelState);
			}

			vatDto = VatDto.Create(vat);

			// A new entry gets a 201 with a Location URL to Get, and an existing one gets a 200
			// with the updated DTO.
			if (isNew)
				return Created(GetResourceUrl(vat), vatDto);

			return Ok(vatDto);
		}
		
		[HttpDelete("{id}")]
		[ProducesResponseType(typeof(VatDto), 200)]
		[ProducesResponseType(404)]
		public async Task<IActionResult> Delete(
			byte id,
			CancellationToken cancellationToken)
		{
			// The deleted entry is returned in the body, and a null result means no VAT had that
			// category, which gives a 404.
			var vat = await vatService.DeleteByCategory(Principal, id, cancellationToken);

			if (vat != null)
			{
				return Ok(VatDto.Create(vat));
			}

			return NotFound();
		}

		/// <summary>
		/// Builds the URL of this controller's Get action from the Vat's id and throws on a null
		/// resource.
		/// </summary>
		private string GetResourceUrl(Vat resource)
		{
			if (resource == null)
				throw new ArgumentNullException(nameof(resource));

			return Url.Action("Get", new { id = resource.GetId() });
		}
	}
}
