/*
 * Exposes HTTP endpoints for API keys to authorized callers: counting, listing, reading by id,
 * creating, updating or creating, and deleting. Each action hands the work to IApiKeyService along
 * with the caller's Principal, then converts the returned ApiKey models to ApiKeyDto for the
 * response. Query strings for listing are bound by dedicated model binders. Validation exceptions
 * from the service become 400 responses carrying model-state errors. Created responses get their
 * Location from the Get action's route.
 */
using AutoMapper;
using CyroRex.Common.Extensions;
using CyroRex.Data;
using CyroRex.Data.Querying;
using CyroRex.Portos.API.Core.DTOs;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.API.Core.Models;
using CyroRex.Portos.API.Core.Models.Queries;
using CyroRex.Portos.API.Extensions;
using CyroRex.Portos.API.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using CyroRex.Portos.API.Core.Extensions;
using CyroRex.Portos.API.ModelBinders;

namespace CyroRex.Portos.API.Controllers
{
    [Microsoft.AspNetCore.Authorization.Authorize]
    [ApiVersion("1.0")]
    [ApiController]
    [Route("api/[controller]")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [Produces("application/json")]
    public sealed class ApiKeysController : CustomControllerBase
    {
        #region Constructors

        public ApiKeysController(IMapper mapper,
            IApiKeyService apiKeyService)
        {
            // Null dependencies fail at construction rather than at the first request.
            this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            this.apiKeyService = apiKeyService ?? throw new ArgumentNullException(nameof(apiKeyService));
        }

        #endregion

        #region Actions

        [HttpGet]
        [ProducesResponseType(typeof(QueryCountResultDto), 200)]
        [ProducesResponseType(typeof(QueryResultDto<ApiKeyDto>), 200)]
        public async Task<IActionResult> GetAll([FromQuery] [ModelBinder(typeof(QueryFilterModelBinder))] ApiKeyQueryFilter queryFilter, [FromQuery] [ModelBinder(typeof(SortOptionsDtoModelBinder))] SortOptionsDto sortOpts, [FromQuery] [ModelBinder(typeof(CountOptionsModelBinder))] CountOptions countOpts, [FromQuery] [ModelBinder(typeof(PaginationModelBinder))] Pagination pagination, CancellationToken cancellationToken)
        {
            // count query

            if (countOpts)
            {
                // In count mode only the filter reaches the service; sorting is skipped, and
                // pagination is used only to build the count result.
                long count = await apiKeyService.Count(Principal, queryFilter, cancellationToken);

                return Ok(QueryCountResultDto.Create(count, pagination));
            }

            // get query

            var sorting = ((SortOptions)sortOpts?.ToModel<ApiKeyDto, ApiKey>(mapper)) ?? new SortOptions<ApiKey>();

            // Sort options are translated from ApiKeyDto member names to ApiKey members through
            // the mapper, and an empty SortOptions<ApiKey> is used when none are supplied; the
            // filter and pagination then ride along on the query.
            var query = new ApiKeyQuery(sorting)
            {
                Filter = queryFilter,
                Pagination = pagination
            };
            
            var result = await apiKeyService.GetAll(Principal, query, cancellationToken);

            // Project converts each ApiKey in the result to an ApiKeyDto while keeping the
            // result's shape.
            return Ok(result.Project(ApiKeyDto.Create));
        }
        
        [HttpGet("{id}")]
        [ProducesResponseType(typeof(ApiKey), 200)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> Get(string id, CancellationToken cancellationToken)
        {
            var resource = await apiKeyService.Get(Principal, id, cancellationToken);

            // A null from the service is the only case that produces 404.
            if (resource != null)
            {
                return Ok(ApiKeyDto.Create(resource));
            }

            return NotFound();
        }

        [HttpPost]
        [Consumes("application/json")]
        [ProducesResponseType(typeof(ApiKey), 201)]
        [ProducesResponseType(typeof(System.Web.Http.HttpError), 400)]
        public async Task<IActionResult> Post(ApiKeyCreateUpdateContext context, CancellationToken cancellationToken)
        {
            ApiKey resource;

            try
            {
                resource = await apiKeyService.Create(Principal, context, cancellationToken);
            }
            catch (CyroRex.Validation.ValidationException ex)
            {
                // Validation errors are recorded under the key "context", so clients see them
                // grouped under the body parameter name.
                ModelState.AddModelErrors(nameof(context), ex);

                return BadRequest(ModelState);
            }

            // The Location URL is built only after a successful create, because it needs the id of
            // the stored resource.
            string url = GetResourceUrl(resource);
            
            var resourceDto = ApiKeyDto.Create(resource);

            return Created(url, resourceDto);
        }

        [HttpPut("{id}")]
        [Consumes("application/json")]
        [ProducesResponseType(typeof(ApiKey), 200)]
        [ProducesResponseType(typeof(ApiKey), 201)]
        [ProducesResponseType(typeof(System.Web.Http.HttpError), 400)]
        public async Task<IActionResult> Put(string id, ApiKeyCreateUpdateContext context, CancellationToken cancellationToken)
        {
            // The route id must equal the body's Id; a mismatch is reported as an attempt to
            // change a read-only member.
            if (id != context.Id)
            {
                ModelState.AddReadOnlyMemberModelError(() => context.Id);

                return BadRequest(ModelState);
            }

            // The Id is examined before the service call, so the response code reflects the
            // request: an empty Id gives 201 with a Location, and any other Id gives 200.
            bool isNew = context.Id.IsNullOrEmpty();

            ApiKey resource;

            try
            {
                resource = await apiKeyService.UpdateOrCreate(Principal, context, cancellationToken);
            }
            catch (CyroRex.Validation.ValidationException ex)
            {
                ModelState.AddModelErrors(nameof(context), ex);

                return BadRequest(ModelState);
            }
            
            var resourceDto = ApiKeyDto.Create(resource);

            if (isNew)
                return Created(GetResourceUrl(resource), resourceDto);

            return Ok(resourceDto);
        }

        [HttpDelete("{id}")]
        [ProducesResponseType(typeof(ApiKey), 200)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> Delete(string id, CancellationToken cancellationToken)
        {
            // Remove returns the removed resource, which is echoed back as a DTO, or null, which
            // becomes 404.
            var resource = await apiKeyService.Remove(Principal, id, cancellationToken);

            if (resource != null)
            {
                return Ok(ApiKeyDto.Create(resource));
            }

            return NotFound();
        }

        #endregion

        #region Helpers

        private string GetResourceUrl(ApiKey resource)
        {
            // Callers pass service results here, so a null resource fails loudly instead of
            // producing a broken URL.
            if (resource == null)
                throw new ArgumentNullException(nameof(resource));

            // Resolves the Get action's route using the resource's id, for example
            // api/ApiKeys/{id}.
            return Url.Action(nameof(Get), new { id = resource.GetId() });
        }

        #endregion

        #region Fields

        private readonly IMapper mapper;
        private readonly IApiKeyService apiKeyService;

        #endregion
    }
}
