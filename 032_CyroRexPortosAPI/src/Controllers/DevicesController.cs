using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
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
using CyroRex.Validation;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Services;

namespace CyroRex.Portos.API.Controllers
{
    /// <inheritdoc />
    [ApiVersion("1.0")]
    [ApiController]
    [Route("api/[controller]")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [Produces("application/json")]
    public class DevicesController : CustomControllerBase
    {
        #region Fields

        private readonly IMapper mapper;
        private readonly IDeviceService deviceService;

        #endregion

        #region Constructors

        /// <inheritdoc />
        public DevicesController(IMapper mapper, IDeviceService deviceService)
        {
            this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            // The name passed here is that of the mapper, so a missing device service is reported
            // under the mapper's name.
            this.deviceService = deviceService ?? throw new ArgumentNullException(nameof(mapper));
        }

        #endregion

        #region Actions

        /// <summary>
        /// Queries a list of <see cref="DeviceDto"/>.
        /// </summary>
        /// <param name="queryFilter">A <see cref="DeviceQuery.Filter"/> instance used to filter the query results.</param>
        /// <param name="includeOpts">The options that determine the related information to include for each resource.</param>
        /// <param name="sortOpts">The options that determine the order with which to sort the query results.</param>
        /// <param name="countOpts">The options that determine which information to return when querying total count.</param>
        /// <param name="pagination">The pagination information.</param>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> to observe while waiting for this task to complete.</param>
        /// <returns>
        /// If successful, a <see cref="QueryResultDto{TEntity}"/> containing the query results; other, an error response.
        /// </returns>
        [Authorize]
        [HttpGet]
        [ProducesResponseType(typeof(QueryCountResultDto), 200)]
        [ProducesResponseType(typeof(QueryResultDto<DeviceDto>), 200)]
        public async Task<IActionResult> GetAll(
            [FromQuery][ModelBinder(typeof(QueryFilterModelBinder))] DeviceQueryFilter queryFilter,
            [FromQuery][ModelBinder] IncludeOptionsDto includeOpts,
            [FromQuery][ModelBinder] SortOptionsDto sortOpts,
            [FromQuery][ModelBinder] CountOptions countOpts,
            [FromQuery][ModelBinder] Pagination pagination,
            CancellationToken cancellationToken)
        {
            // A count request skips include and sort options entirely; only the filter and the
            // pagination reach the result, so paging details can be reported alongside the total.
            if (countOpts)
            {
                long count = await deviceService.Count(Principal, queryFilter, cancellationToken);

                QueryCountResultDto result = QueryCountResultDto.Create(count, pagination);

                return Ok(result);
            }
            else
            {
                // Options absent from the query string bind to null, and an empty option set is
                // used instead so the query never receives null.
                IncludeOptions queryIncludeOpts = includeOpts?.ToModel<DeviceDto, Device>(this.mapper)
                    ?? new IncludeOptions<Device>();

                // Sort field names arrive in terms of the DTO and are mapped to the entity's
                // members; the mapper must know the DeviceDto to Device mapping for this to work.
                SortOptions querySortOpts = sortOpts?.ToModel<DeviceDto, Device>(this.mapper)
                    ?? new SortOptions<Device>();

                DeviceQuery deviceQuery = new DeviceQuery(querySortOpts, queryIncludeOpts)
                {
                    Filter = queryFilter,
                    Pagination = pagination
                };

                // The signed-in principal goes with every service call so the service can scope
                // what the user may see or change.
                IQueryResult<Device> result = await deviceService.GetAll(Principal, deviceQuery, cancellationToken);

                QueryResultDto<DeviceDto> resultDto = result.Project(DeviceDto.Create);

                return Ok(resultDto);
            }
        }

        /// <summary>
        /// Queries an existing <see cref="DeviceDto"/>.
        /// </summary>
        /// <param name="id">The device name.</param>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> to observe while waiting for this task to complete.</param>
        /// <returns>
        /// If successful the <see cref="DeviceDto"/> matching <paramref name="id"/>; otherwise, an error response.
        /// </returns>
        [Authorize]
        [HttpGet("{id}")]
        [Consumes("application/json")]
        [ProducesResponseType(typeof(DeviceDto), 200)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> Get(
            string id,
            CancellationToken cancellationToken)
        {
            // Device names may contain characters that were percent-encoded in the route, so the
            // id is unescaped before the lookup; the same applies in Put and Delete.
            string deviceName = Uri.UnescapeDataString(id);

            Device device = await this.deviceService.GetByName(Principal, deviceName, cancellationToken);

            if (device != null)
            {
                DeviceDto deviceDto = DeviceDto.Create(device);

                return Ok(deviceDto);
            }
            else
            {
                return NotFound();
            }
        }

        /// <summary>
        /// Creates a new <see cref="DeviceDto"/>.
        /// </summary>
        /// <param name="deviceDto">The <see cref="DeviceDto"/> to create.</param>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> to observe while waiting for this task to complete.</param>
        /// <returns>
        /// If successful, the <see cref="DeviceDto"/> that was created; otherwise, an error response.
        /// </returns>
        [Authorize]
        [HttpPost]
        [Consumes("application/json")]
        [ProducesResponseType(typeof(DeviceDto), 201)]
        [ProducesResponseType(typeof(HttpError), 400)]
        public async Task<IActionResult> Post(
            DeviceDto deviceDto,
            CancellationToken cancellationToken)
        {
            // A missing body yields a null device, which is handed to the service as is; any
            // validation failure it raises comes back as a field-by-field 400.
            Device device = deviceDto?.ToModel();

            try
            {
                device = await this.deviceService.Create(Principal, device, cancellationToken);
            }
            catch (ValidationException ex)
            {
                // Service validation errors are recorded under the body parameter's name so the
                // reply keys match the request fields.
                this.ModelState.AddModelErrors(nameof(deviceDto), ex);

                return BadRequest(this.ModelState);
            }

            deviceDto = DeviceDto.Create(device);

            // The Location header points at the Get action for the newly stored device.
            return Created(this.GetResourceUrl(device), deviceDto);
        }

        /// <summary>
        /// Updates an existing device.
        /// </summary>
        /// <param name="id">The device's name.</param>
        /// <param name="deviceDto">The updated device model.</param>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> to observe while waiting for this task to complete.</param>
        /// <returns>
        /// If successful, the <see cref="DeviceDto"/> that was updated; otherwise, an error response.
        /// </returns>
        [Authorize]
        [HttpPut("{id}")]
        [Consumes("application/json")]
        [ProducesResponseType(typeof(DeviceDto), 200)]
        [ProducesResponseType(typeof(DeviceDto), 201)]
        [ProducesResponseType(typeof(HttpError), 400)]
        public async Task<IActionResult> Put(
            string id,
            DeviceDto deviceDto,
            CancellationToken cancellationToken)
        {
            // Unlike Post, a missing body here throws instead of producing a validation reply.
            if (deviceDto == null) throw new ArgumentNullException(nameof(deviceDto));

            string deviceName = Uri.UnescapeDataString(id);
            Device device = deviceDto.ToModel();
            // Taken before the save because UpdateOrCreate returns the stored device, after which
            // it could no longer tell a create from an update; it decides between 201 Created and
            // 200 OK.
            bool isNew = device.IsNew();

            // Validation of the mapped model runs before the service call, so a malformed body is
            // answered with 400 without touching storage.
            ModelState.AddModelErrors(nameof(deviceDto), device);

            // The route name identifies the device, so a body naming a different device is
            // rejected as an attempt to change a read-only member rather than treated as a rename.
            if (device.Name != deviceName) ModelState.AddReadOnlyMemberModelError(() => deviceDto.Name);

            // All field errors found so far, including the name mismatch, are returned together in
            // one reply.
            if (!this.ModelState.IsValid) return BadRequest(this.ModelState);

            try
            {
                device = await this.deviceService.UpdateOrCreate(Principal, device, cancellationToken);
            }
            catch (ValidationException ex)
            {
                this.ModelState.AddModelErrors(nameof(deviceDto), ex);

                return BadRequest(this.ModelState);
            }

            deviceDto = DeviceDto.Create(device);

            if (isNew)
                return Created(this.GetResourceUrl(device), deviceDto);
            else
                return Ok(deviceDto);
        }

        /// <summary>
        /// Deletes an existing device.
        /// </summary>
        /// <param name="id">The device's name.</param>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> to observe while waiting for this task to complete.</param>
        /// <returns>
        /// If successful, the <see cref="DeviceDto"/> deleted; otherwise, an error response.
        /// </returns>
        [Authorize]
        [HttpDelete("{id}")]
        [ProducesResponseType(typeof(DeviceDto), 200)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> Delete(string id, CancellationToken cancellationToken)
        {
            string deviceName = Uri.UnescapeDataString(id);

            // The service returns the removed device, or null when no device had that name, which
            // becomes 404.
            Device device = await deviceService.DeleteByName(Principal, deviceName, cancellationToken);

            if (device != null)
            {
                DeviceDto deviceDto = DeviceDto.Create(device);

                return Ok(deviceDto);
            }
            else
            {
                return NotFound();
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Builds the URL of the Get action for a device; the resource must not be null because its
        /// id fills the route.
        /// </summary>
        private string GetResourceUrl(Device resource)
        {
            if (resource == null) throw new ArgumentNullException(nameof(resource));

            return Url.Action(nameof(Get), new
            {
                id = resource.GetId(),
            });
        }

        #endregion
    }
}
