/*
 * Serves authorized HTTP endpoints to list, read, create, update and delete Plu records. Each
 * action converts between PluDto bodies and Plu models and passes the caller's Principal to
 * IPluService, which does the storage and validation. GetAll either returns a count or builds a
 * PluQuery from the filter, include, sort and pagination values in the query string, using
 * AutoMapper to turn DTO-based options into model-based ones. A ValidationException from the
 * service becomes a 400 response with model-state errors, and a null result from get or delete
 * becomes a 404. Created responses point at the Get action's URL for the new record.
 */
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
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace CyroRex.Portos.API.Controllers
{
    /// <summary>
    /// Each action can be reached through both the unversioned route and the route that carries the
    /// API version.
    /// </summary>
    [Authorize]
    [ApiVersion("1.0")]
    [ApiController]
    [Route("api/[controller]"), Route("api/v{version:apiVersion}/[controller]")]
    [Produces("application/json")]
    public class PlusController
        : CustomControllerBase
    {
        #region Public Constructors

        public PlusController(
            IMapper mapper,
            IPluService pluService)
        {
            // Both dependencies are required, so a missing registration fails when the controller
            // is built rather than on the first request.
            this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            this.pluService = pluService ??
                throw new ArgumentNullException(nameof(pluService));
        }

        #endregion

        #region GET

        /// <summary>
        /// Gets all plus.
        /// </summary>
        /// <returns>
        /// A collection of plus.
        /// </returns>
        [HttpGet]
        [ProducesResponseType(typeof(QueryCountResultDto), 200)]
        [ProducesResponseType(typeof(QueryResultDto<PluDto>), 200)]
        public async Task<IActionResult> GetAll(
            [FromQuery]
            [ModelBinder(typeof(QueryFilterModelBinder))]
            PluQueryFilter queryFilter,
            [FromQuery]
            [ModelBinder]
            IncludeOptionsDto includeOpts,
            [FromQuery]
            [ModelBinder]
            SortOptionsDto sortOpts,
            [FromQuery]
            [ModelBinder]
            CountOptions countOpts,
            [FromQuery]
            [ModelBinder]
            Pagination pagination,
            CancellationToken cancellationToken)
        {
            // When counting is requested, only the number of records that match the filter is
            // returned. Include and sort setup is skipped, but pagination is still passed so the
            // count result can report it.
            if (countOpts)
            {
                var count = await pluService.Count(Principal, queryFilter, cancellationToken);
                return Ok(QueryCountResultDto.Create(count, pagination));
            }

            // Include and sort options arrive named after PluDto members, and the mapper
            // translates them to Plu members. If the binder produced null, empty Plu options are
            // used instead, so the query never holds null options.
            IncludeOptions includeOptions = includeOpts?
                .ToModel<PluDto, Plu>(mapper) ??
                new IncludeOptions<Plu>();
            SortOptions sortOptions = sortOpts?
                .ToModel<PluDto, Plu>(mapper) ??
                new SortOptions<Plu>();

            PluQuery query = new PluQuery(sortOptions, includeOptions)
            {
                Filter = queryFilter,
                Pagination = pagination
            };

            var result = await pluService.GetAll(Principal, query, cancellationToken);

            // Each Plu in the result is turned into a PluDto with PluDto.Create, so the response
            // never exposes the model type.
            return Ok(result.Project<Plu, PluDto>(PluDto.Create));
        }

        /// <summary>
        /// Gets the plu with the specified ID.
        /// </summary>
        /// <param name="id">
        /// The plu ID.
        /// </param>
        /// <returns>
        /// The plu with the specified ID.
        /// </returns>
        [HttpGet("{id}")]
        [ProducesResponseType(typeof(PluDto), 200)]
        [ProducesResponseType(404)]
        [Consumes("application/json")]
        public async Task<IActionResult> Get(string id,
            CancellationToken cancellationToken)
        {
            var plu = await pluService.Get(Principal, id, cancellationToken);

            // A null from the service is reported as 404 Not Found.
            if (plu != null)
            {
                return Ok(PluDto.Create(plu));
            }

            return NotFound();
        }
        #endregion


   
        #region POST

        /// <summary>
        /// Creates a new plu.
        /// </summary>
        /// <param name="pluDto">
        /// The plu to create.
        /// </param>
        /// <returns>
        /// The created plu.
        /// </returns>
        [HttpPost]
        [ProducesResponseType(typeof(HttpError), 400)]
        [ProducesResponseType(typeof(PluDto), 201)]
        [Consumes("application/json")]
        public async Task<IActionResult> Post(
            PluDto pluDto,
            CancellationToken cancellationToken)
        {
            var plu = pluDto?.ToModel();

            try
            {
                // The service validates the record; any ValidationException is added to ModelState
                // under the pluDto key and returned as a 400 response.
                plu = await pluService.Create(Principal, plu, cancellationToken);
            }
            catch (CyroRex.Validation.ValidationException e)
            {
                ModelState.AddModelErrors(nameof(pluDto), e);
                return BadRequest(ModelState);
            }

            // The response is built from the model the service returned, so any values the service
            // set appear in the body.
            pluDto = PluDto.Create(plu);

            return Created(GetResourceUrl(plu), pluDto);
        }


        #endregion

        #region PUT

        /// <summary>
        /// Updates the plu with the specified ID.
        /// If the plu isn't found then a new plu with
        /// the specified ID is created.
        /// </summary>
        /// <param name="id">
        /// The plu ID.
        /// </param>
        /// <param name="pluDto">
        /// The plu to update.
        /// </param>
        /// <returns>
        /// The updated plu.
        /// </returns>
        [HttpPut("{id}")]
        [ProducesResponseType(typeof(HttpError), 400)]
        [ProducesResponseType(typeof(PluDto), 200)]
        [ProducesResponseType(typeof(PluDto), 201)]
        [Consumes("application/json")]
        public async Task<IActionResult> Put(
            string id,
            PluDto pluDto,
            CancellationToken cancellationToken)
        {
            // A missing body throws here instead of returning a 400 response.
            if (pluDto == null)
            {
                throw new ArgumentNullException(nameof(pluDto));
            }

            Plu plu = pluDto.ToModel();
            // Whether the incoming record is new is read before the service call, and it later
            // decides between 201 Created and 200 OK.
            bool isNew = plu.IsNew();

            // Errors found on the model itself are added first, so they are reported together with
            // the ID check below.
            ModelState.AddModelErrors(nameof(pluDto), plu);

            // The body's ID must equal the route ID. For example, a PUT to .../plus/abc with body
            // Id "xyz" adds a read-only-member error for Id and returns 400 without calling the
            // service.
            if (plu.Id != id)
            {
                ModelState.AddReadOnlyMemberModelError(() => pluDto.Id);
            }

            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            try
            {
                plu = await pluService.UpdateOrCreate(Principal, plu, cancellationToken);
            }
            catch (CyroRex.Validation.ValidationException e)
            {
                ModelState.AddModelErrors(nameof(pluDto), e);
                return BadRequest(ModelState);
            }

            pluDto = PluDto.Create(plu);

            // The cast gives both branches of the conditional the same IActionResult type.
            return isNew ? Created((GetResourceUrl(plu)), pluDto) as IActionResult : Ok(pluDto);
        }
        #endregion

        #region DELETE

        /// <summary>
        /// Deletes the plu with the specified ID.
        /// </summary>
        /// <param name="id">
        /// The plu ID.
        /// </param>
        /// <returns>
        /// The deleted plu.
        /// </returns>
        [HttpDelete("{id}")]
        [ProducesResponseType(typeof(Plu), 200)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> Delete(
            string id, CancellationToken cancellationToken)
        {
            // The service returns the deleted record, which is echoed back as a PluDto. A null
            // means nothing was deleted and gives 404.
            var plu = await pluService.Delete(Principal, id, cancellationToken);

            if (plu != null)
            {
                return Ok(PluDto.Create(plu));
            }

            return NotFound();
        }
        #endregion

        #region Private Methods

        private string GetResourceUrl(Plu resource)
        {
            // Throws on null so that Created is never given a URL for a record that doesn't exist.
            if (resource == null) throw new ArgumentNullException(nameof(resource));

            // The URL is generated from the Get action's route, using the record's ID as the id
            // route value.
            return Url.Action(nameof(Get), new { id = resource.GetId() });
        }

        #endregion

        #region Private Members

        private readonly IMapper mapper;
        private readonly IPluService pluService;

        #endregion
    }
}
