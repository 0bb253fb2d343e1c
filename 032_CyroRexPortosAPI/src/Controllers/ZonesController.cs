/*
 * Exposes zones over HTTP as an authorized JSON resource identified by zone name, reachable on
 * both an unversioned and a versioned route. Each action unescapes the route id, passes the
 * caller's Principal and the cancellation token to the zone service, and maps the returned models
 * to ZoneDto. ValidationExceptions from the service become model-state errors under the "zoneDto"
 * key and are answered with 400. Creating paths answer 201 with a location built by
 * GetResourceUrl, and lookups that return null answer 404.
 */
using AutoMapper;
using CyroRex.Data.Extensions;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Services;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.API.Core.Extensions;
using CyroRex.Portos.API.Core.Models.Queries;
using CyroRex.Portos.API.Extensions;
using CyroRex.Portos.API.Filters;
using CyroRex.Portos.API.Models;
using CyroRex.Portos.API.ModelBinders;
using CyroRex.Validation;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace CyroRex.Portos.API.Controllers
{
    [Authorize]
    [ApiVersion("1.0")]
    [ApiController]
    [Produces(Constants.ContentTypeApplicationJson)]
    [Route("api/[controller]")]
    [Route("api/v{version:apiVersion}/[controller]")]
    public class ZonesController : CustomControllerBase
    {
        #region Protected/Internal/Private

        private readonly IMapper mapper;
        private readonly IZoneService zoneService;

        #endregion

        #region Constructors (1)

        public ZonesController(IMapper mapper, IZoneService zoneService)
        {
            this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            this.zoneService = zoneService ?? throw new ArgumentNullException(nameof(zoneService));
        }

        #endregion

        #region Public Methods (5)

        [HttpGet]
        [ProducesResponseType(200, Type = typeof(QueryResultDto<ZoneDto>))]
        [ProducesResponseType(200, Type = typeof(QueryCountResultDto))]
        public async Task<IActionResult> GetAll(
            [FromQuery][ModelBinder(typeof(QueryFilterModelBinder))] ZoneQueryFilter queryFilter,
            [FromQuery][ModelBinder] IncludeOptionsDto includeOpts,
            [FromQuery][ModelBinder] SortOptionsDto sortOpts,
            [FromQuery][ModelBinder] CountOptions countOpts,
            [FromQuery][ModelBinder] Data.Pagination pagination,
            CancellationToken cancellationToken)
        {
            // When count options are set, no items are fetched; only the filtered count is
            // returned, paired with the pagination values.
            if (countOpts)
            {
                // Only count and return it
                var count = await zoneService.Count(Principal, queryFilter, cancellationToken);
                return Ok(QueryCountResultDto.Create(count, pagination));
            }

            // Missing include or sort options fall back to empty ones, so the query can be built
            // even when the client sent none.
            var qIncludeOpts = includeOpts?.ToModel<ZoneDto, Zone>(mapper) ?? new Data.Querying.IncludeOptions<Zone>();
            var qSortOpts = sortOpts?.ToModel<ZoneDto, Zone>(mapper) ?? new Data.Querying.SortOptions<Zone>();
            // The filter and pagination go onto the query object alongside the mapped options, and
            // the result is then projected through ZoneDto.Create.
            var qOptions = new ZoneQuery(qSortOpts, qIncludeOpts) { Filter = queryFilter, Pagination = pagination };
            var qResult = await zoneService.GetAll(Principal, qOptions, cancellationToken);
            return Ok(qResult.Project(ZoneDto.Create));
        }

        [HttpGet("{id}")]
        [ProducesResponseType(200, Type = typeof(ZoneDto))]
        [ProducesResponseType(404)]
        [Consumes(Constants.ContentTypeApplicationJson)]
        public async Task<IActionResult> Get(string id, CancellationToken cancellationToken)
        {
            // The id is a zone name that may be percent-encoded; for example, "Main%20Hall"
            // becomes "Main Hall" before the lookup.
            var zoneName = Uri.UnescapeDataString(id);

            var zone = await zoneService.GetByName(Principal, zoneName, cancellationToken);
            if (zone != null)
            {
                return Ok(ZoneDto.Create(zone));
            }

            return NotFound();
        }

        [HttpPost]
        [ProducesResponseType(201, Type = typeof(ZoneDto))]
        [ProducesResponseType(400, Type = typeof(HttpError))]
        [Consumes(Constants.ContentTypeApplicationJson)]
        public async Task<IActionResult> Post(ZoneDto zoneDto, CancellationToken cancellationToken)
        {
            var zone = zoneDto?.ToModel();
            try
            {
                zone = await zoneService.Create(Principal, zone, cancellationToken);
            }
            catch (ValidationException ex)
            {
                ModelState.AddModelErrors(nameof(zoneDto), ex);
                return BadRequest(ModelState);
            }

            zoneDto = ZoneDto.Create(zone);
            // The location points at Get for the stored zone, and the body is built from the zone
            // the service returned, not from the posted DTO.
            return Created(GetResourceUrl(zone), zoneDto);
        }

        [HttpPut("{id}")]
        [ProducesResponseType(200, Type = typeof(ZoneDto))]
        [ProducesResponseType(201, Type = typeof(ZoneDto))]
        [ProducesResponseType(400, Type = typeof(HttpError))]
        [Consumes(Constants.ContentTypeApplicationJson)]
        public async Task<IActionResult> Put(string id, ZoneDto zoneDto, CancellationToken cancellationToken)
        {
            if (zoneDto == null)
                throw new ArgumentNullException(nameof(zoneDto));

            var zoneName = Uri.UnescapeDataString(id);

            var zone = zoneDto.ToModel();
            // Taken from the incoming model before saving, so that the reply can tell a creation
            // (201) from an update (200).
            var isNew = zone.IsNew();

            // Errors reported for the model are recorded before the name check, so both kinds come
            // back together in one 400.
            ModelState.AddModelErrors(nameof(zoneDto), zone);

            // The name is the key and cannot be changed through PUT: the body's Name must equal
            // the unescaped route id, so PUT .../A%20B with Name "A B" passes this check.
            if (zone.Name != zoneName)
                ModelState.AddReadOnlyMemberModelError(() => zoneDto.Name);

            if (!ModelState.IsValid)
                return BadRequest(ModelState);

            try
            {
                zone = await zoneService.UpdateOrCreate(Principal, zone, cancellationToken);
            }
            catch (ValidationException ex)
            {
                ModelState.AddModelErrors(nameof(zoneDto), ex);
                return BadRequest(ModelState);
            }

            zoneDto = ZoneDto.Create(zone);

            if (isNew)
                return Created(GetResourceUrl(zone), zoneDto);
            return Ok(zoneDto);
        }

        [HttpDelete("{id}")]
        [ProducesResponseType(200, Type = typeof(ZoneDto))]
        [ProducesResponseType(404)]
        public async Task<IActionResult> Delete(string id, CancellationToken cancellationToken)
        {
            var zoneName = Uri.UnescapeDataString(id);

            // The service returns the removed zone, which is echoed back; null means no zone by
            // that name was found.
            var zone = await zoneService.DeleteByName(Principal, zoneName, cancellationToken);
            if (zone != null)
            {
                return Ok(ZoneDto.Create(zone));
            }

            return NotFound();
        }
        #endregion

        #region Private/Internal Methods (1)

        private string GetResourceUrl(Zone resource)
        {
            if (resource == null)
                throw new ArgumentNullException(nameof(resource));

            // The link is generated from the Get action's route with the zone's id value, so it
            // has the URL form that Get accepts.
            return Url.Action(nameof(Get), new { id = resource.GetId() });
        }
        #endregion
    }
}
