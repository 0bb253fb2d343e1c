/*
 * Exposes HTTP endpoints to list, count, read, create, update and delete roles, passing the
 * caller's Principal to IRoleService on every call. Requests and responses use RoleDto, which is
 * converted to and from the Role model at the boundary. Roles are addressed by name, so the route
 * id is the role's name. Validation failures from the service are turned into 400 responses that
 * carry model state. Newly created roles get a Location URL built from the Get action.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using CyroRex.Data;
using CyroRex.Data.Extensions;
using CyroRex.Data.Querying;
using CyroRex.Math;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.API.Core.Extensions;
using CyroRex.Portos.API.Core.Models.Queries;
using CyroRex.Portos.API.Extensions;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Services;
using CyroRex.Portos.API.Core;
using CyroRex.Portos.API.ModelBinders;

namespace CyroRex.Portos.API.Controllers
{
    /// <summary>
    /// Every action requires an authenticated user, and the two route templates serve the same
    /// actions both without and with an API version segment.
    /// </summary>
    [Authorize]
    [ApiVersion("1.0")]
    [ApiController]
    [Route("api/[controller]")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [Produces("application/json")]
    public class RolesController : CustomControllerBase
    {
        private readonly IMapper mapper;
        private readonly IRoleService roleService;

        public RolesController(IMapper mapper, IRoleService roleService)
        {
            // Null dependencies fail at construction rather than on first request.
            this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            this.roleService = roleService ?? throw new ArgumentNullException(nameof(roleService));
        }

        [HttpGet]
        [ProducesResponseType(200, Type = typeof(QueryResultDto<RoleDto>))]
        [ProducesResponseType(200, Type = typeof(QueryCountResultDto))]
        public async Task<IActionResult> GetAll(
            [FromQuery]
            [ModelBinder(typeof(QueryFilterModelBinder))]
            RoleQueryFilter queryFilter,

            [FromQuery] 
            [ModelBinder(typeof(IncludeOptionsDtoModelBinder))]
            IncludeOptionsDto includeOpts,

            [FromQuery] 
            [ModelBinder(typeof(SortOptionsDtoModelBinder))]
            SortOptionsDto sortOpts,

            [FromQuery] 
            [ModelBinder(typeof(CountOptionsModelBinder))]
            CountOptions countOpts,
            
            [FromQuery] 
            [ModelBinder(typeof(PaginationModelBinder))]
            Pagination pagination,

            CancellationToken cancellationToken)
        {
            // countOpts converts to bool here; when it is true only the count is fetched, and the
            // include and sort options are never built.
            if (countOpts)
            {
                var count = await roleService.Count(Principal, queryFilter, cancellationToken);
                return Ok(QueryCountResultDto.Create(count, pagination));
            }
            else
            {
                // The mapper translates member names from RoleDto into Role member names; when
                // binding gives no options, empty defaults are used.
                var @include = includeOpts?.ToModel<RoleDto, Role>(mapper) ?? new IncludeOptions<Role>();
                var sort = sortOpts?.ToModel<RoleDto, Role>(mapper) ?? new SortOptions<Role>();
                var query = new RoleQuery(sort, include) { Filter = queryFilter, Pagination = pagination };

                var result = await roleService.GetAll(Principal, query, cancellationToken);
                // Project converts each Role in the result page to a RoleDto while keeping the
                // result's query metadata.
                return Ok(result.Project(RoleDto.Create));
            }
        }

        [HttpGet("{id}")]
        [Consumes("application/json")]
        [ProducesResponseType(200, Type = typeof(RoleDto))]
        [ProducesResponseType(404)]
        public async Task<IActionResult> Get(string id, CancellationToken cancellationToken)
        {
            // The id segment is treated as the role name; a null result becomes a 404.
            var result = await roleService.GetByName(Principal, id, cancellationToken);
            if (result != null)
            {
                return Ok(RoleDto.Create(result));
            }
            else
            {
                return NotFound();
            }
        }

        [HttpPost]
        [Consumes("application/json")]
        [ProducesResponseType(201, Type = typeof(RoleDto))]
        [ProducesResponseType(400, Type = typeof(HttpError))]
        public async Task<IActionResult> Post(RoleDto roleDto, CancellationToken cancellationToken)
        {
            // A null body gives a null role, which is still passed to Create.
            Role role = roleDto?.ToModel();
            try
            {
                // The role is replaced by the instance the service returns, so the Location URL
                // uses whatever identity the service assigned.
                role = await roleService.Create(Principal, role, cancellationToken);
            }
            catch (Validation.ValidationException ex)
            {
                // The exception's errors are recorded under the roleDto key so the 400 body points
                // at the submitted object.
                ModelState.AddModelErrors(nameof(roleDto), ex);
                return BadRequest(ModelState);
            }

            // The response body is the DTO as submitted, while the URL comes from the stored role.
            return Created(GetResourceUrl(role), roleDto);
        }

        [HttpPut("{id}")]
        [Consumes("application/json")]
        [ProducesResponseType(200, Type = typeof(RoleDto))]
        [ProducesResponseType(201, Type = typeof(RoleDto))]
        [ProducesResponseType(400, Type = typeof(HttpError))]
        public async Task<IActionResult> Put(string id, RoleDto roleDto, CancellationToken cancellationToken)
        {
            if (roleDto == null)
                throw new ArgumentNullException(nameof(roleDto));

            var role = roleDto.ToModel();
            // This is captured before UpdateOrCreate, because role is later replaced by the
            // returned instance and decides between 201 and 200.
            var isNew = role.IsNew();

            // Add validation errors
            ModelState.AddModelErrors(nameof(roleDto), role);
            // A role cannot be renamed through Put: a body name that differs from the route id is
            // reported as a read-only member error.
            if (role.Name != id) ModelState.AddReadOnlyMemberModelError(() => roleDto.Name);

            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // Update or create
            try
            {
                // Errors the service finds beyond the local model checks also end as a 400 with
                // model state.
                role = await roleService.UpdateOrCreate(Principal, role, cancellationToken);
            }
            catch (Validation.ValidationException ex)
            {
                ModelState.AddModelErrors(nameof(roleDto), ex);
                return BadRequest(ModelState);
            }

            // Always refresh the dto
            roleDto = RoleDto.Create(role);

            if (isNew)
            {
                return Created(GetResourceUrl(role), roleDto);
            }
            else
            {
                return Ok(roleDto);
            }
        }

        [HttpDelete("{id}")]
        [ProducesResponseType(200, Type = typeof(RoleDto))]
        [ProducesResponseType(404)]
        public async Task<IActionResult> Delete(string id, CancellationToken cancellationToken)
        {
            // DeleteByName returns the removed role, which is echoed back, or null, which becomes
            // a 404.
            var role = await roleService.DeleteByName(Principal, id, cancellationToken);
            if (role != null)
            {
                return Ok(RoleDto.Create(role));
            }
            else
            {
                return NotFound();
            }
        }

        private string GetResourceUrl(Role resource)
        {
            if (resource == null) throw new ArgumentNullException(nameof(resource));

            // The link points at Get, using the value GetId returns as the route id.
            return this.Url.Action(nameof(Get), new { id = resource.GetId() });
        }
    }
}
