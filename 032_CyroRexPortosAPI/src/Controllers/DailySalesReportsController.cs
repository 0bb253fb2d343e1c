/*
 * An authorized JSON API controller that turns HTTP requests for daily sales reports into calls on
 * the daily sales report service and maps the resulting models to DTOs. Every service call
 * receives the current Principal and the request's cancellation token. GetAll returns either a
 * count or a sorted, paged query result, depending on the count options. Get and Delete answer 404
 * when the service returns null. Put converts the body to a model and checks it against the route
 * id, then creates or updates it, answering 201 with a resource URL for new reports and 200
 * otherwise.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using CyroRex.Data;
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Services;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.API.Core.Extensions;
using CyroRex.Portos.API.Extensions;
using CyroRex.Portos.API.ModelBinders;
using CyroRex.Validation;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;

namespace CyroRex.Portos.API.Controllers
{
    /// <summary>
    /// The same actions are reachable under api/DailySalesReports and under the versioned
    /// api/v{version}/DailySalesReports path, and every request must pass authorization.
    /// </summary>
    [ApiVersion("1.0")]
    [ApiController]
    [Route("api/[controller]")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [Authorize]
    [Produces("application/json")]
    public class DailySalesReportsController : CustomControllerBase
    {
        // fields 

        private readonly IMapper mapper;
        private readonly IDailySalesReportService dailySalesReportService;

        // constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DailySalesReportsController"/> class.
        /// </summary>
        /// <param name="mapper">The model to dto mapper.</param>
        /// <param name="dailySaleReportService">The daily sales report application service.</param>
        public DailySalesReportsController(IMapper mapper, IDailySalesReportService dailySaleReportService)
        {
            // Both dependencies are checked at construction, so a missing registration fails when
            // the controller is created rather than partway through a request.
            this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            this.dailySalesReportService = dailySaleReportService ?? throw new ArgumentNullException(nameof(dailySaleReportService));
        }

        // methods

        /// <summary>
        /// Retrieves all daily sales reports based on a specific query.
        /// </summary>
        [HttpGet]
        [ProducesResponseType(typeof(QueryResultDto<DailySalesReportDto>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(QueryCountResultDto), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetAll([FromQuery, ModelBinder(typeof(QueryFilterModelBinder))] DailySalesReportQueryFilter queryFilter, [FromQuery, ModelBinder] IncludeOptionsDto includeOpts, [FromQuery, ModelBinder] SortOptionsDto sortOpts, [FromQuery, ModelBinder] Core.Models.Queries.CountOptions countOpts, [FromQuery, ModelBinder] Pagination pagination, CancellationToken cancellationToken)
        {
            // CountOptions is used directly as a condition. When it is true, only the number of
            // reports matching the filter is returned, and the include and sort options are never
            // consulted.
            if (countOpts)
            {
                long count = await dailySalesReportService.Count(Principal, queryFilter, cancellationToken);
                // The count is packaged together with the requested pagination, so the client can
                // relate the total to the page it asked for.
                QueryCountResultDto queryCountResult = QueryCountResultDto.Create(count, pagination);

                return Ok(queryCountResult);
            }
            else
            {
                IncludeOptions includeOptions; {
                    // When no include options were bound, an empty set for the model type is used.
                    // Otherwise the mapper converts the DTO-level options into model-level ones.
                    includeOptions = includeOpts?.ToModel<DailySalesReportDto, DailySalesReport>(mapper) ?? new IncludeOptions<DailySalesReport>();
                }

                SortOptions sortOptions; {
                    // Sort options follow the same rule as includes: use an empty default when
                    // absent, or map from DTO terms to model terms.
                    sortOptions = sortOpts?.ToModel<DailySalesReportDto, DailySalesReport>(mapper) ?? new SortOptions<DailySalesReport>();
                }

                // Filter, pagination, sorting and includes are carried to the service in one query
                // object.
                DailySalesReportQuery query = new DailySalesReportQuery(sortOptions, includeOptions) {
                    Filter = queryFilter,
                    Pagination = pagination,
                };

                var queryResult = await dailySalesReportService.GetAll(Principal, query, cancellationToken);
                // Project applies DailySalesReportDto.Create to the returned reports, so models
                // are never serialized directly.
                return Ok(queryResult.Project(DailySalesReportDto.Create));
            }
        }

        /// <summary>
        /// Retrieves a daily sales report for a specific id.
        /// </summary>
        /// <param name="id">The daily sells report identifier.</param>
        [HttpGet("{id}")]
        [Consumes("application/json")]
        [ProducesResponseType(typeof(DailySalesReportDto), StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        public async Task<IActionResult> Get(string id, CancellationToken cancellationToken)
        {
            var dsr = await dailySalesReportService.Get(Principal, id, cancellationToken);
            // A null from the service is the only case that produces 404.
            if (dsr != null)
            {
                return Ok(DailySalesReportDto.Create(dsr));
            }
            else
            {
                return NotFound();
            }
        }

        /// <summary>
        /// Create a new <see cref="DailySalesReport"/> or update if it already exists.
        /// </summary>
        /// <param name="id">The daily sales report guid.</param>
        /// <param name="dailySalesReportDto">The daily sales report dto.</param>
        [HttpPut("{id}")]
        [Consumes("application/json")]
        [ProducesResponseType(typeof(DailySalesReportDto), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(DailySalesReportDto), StatusCodes.Status201Created)]
        [ProducesResponseType(typeof(HttpError), StatusCodes.Status400BadRequest)]
        public async Task<IActionResult> Put(string id, DailySalesReportDto dailySalesReportDto, CancellationToken cancellationToken)
        {
            if (dailySalesReportDto == null)
                throw new ArgumentNullException(nameof(dailySalesReportDto));

            DailySalesReport dailySalesReport = dailySalesReportDto.ToModel();
            // Newness is read from the model before the service call, and this value alone decides
            // between 201 and 200 at the end.
            bool isNew = dailySalesReport.IsNew();

            ModelState.AddModelErrors(nameof(dailySalesReportDto), dailySalesReport);

            // The id in the route must equal the id in the body. For example, PUT to .../abc with
            // a body Id of "xyz" records a read-only error on Id and yields 400.
            if (dailySalesReport.Id != id)
                ModelState.AddReadOnlyMemberModelError(() => dailySalesReportDto.Id);

            // Errors from the model checks and from the id comparison are returned together,
            // before the service is called.
            if (!ModelState.IsValid) return BadRequest(ModelState);

            try
            {
                dailySalesReport = await dailySalesReportService.UpdateOrCreate(Principal, dailySalesReport, cancellationToken);
            }
            catch (ValidationException vex)
            {
                // Validation failures raised by the service are merged into ModelState under the
                // same prefix, so the client gets the same 400 shape as for the earlier checks.
                ModelState.AddModelErrors(nameof(dailySalesReportDto), vex);
                return BadRequest(ModelState);
            }

            var dsrDto = DailySalesReportDto.Create(dailySalesReport);
            if (isNew) return Created(GetResourceUrl(dailySalesReport), dsrDto);
            else return Ok(dsrDto);
        }

        /// <summary>
        /// Removes a daily sales report from the system.
        /// </summary>
        /// <param name="id">The daily sales report id.</param>
        [HttpDelete("{id}")]
        [ProducesResponseType(typeof(DailySalesReportDto), StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        public async Task<IActionResult> Delete(string id, CancellationToken cancellationToken)
        {
            // The service returns the removed report, which is echoed back as a DTO.
            var dsr = await dailySalesReportService.Delete(Principal, id, cancellationToken);
            if (dsr != null)
            {
                return Ok(DailySalesReportDto.Create(dsr));
            }
            else
            {
                return NotFound();
            }
        }


        // helpers

        private string GetResourceUrl(DailySalesReport resource)
        {
            if (resource == null) throw new ArgumentNullException(nameof(resource));
            // The URL points at the Get action for the report's id and is used as the Created
            // response's location.
            return Url.Action(nameof(Get), new { id = resource.GetId() });
        }
    }
}
