/*
 * Exposes fiscal records over HTTP, each addressed by a percent-decoded name taken from the route,
 * with actions for create, read, update and delete plus device operations such as opening the
 * drawer, cash transfers and report printing. Every action converts request DTOs to models, passes
 * them with the caller's Principal to the injected fiscal service, and turns the returned models
 * back into DTOs. ValidationExceptions from the service are written into ModelState and returned
 * as 400 responses. The injected mapper is used only by the list action, to turn include and sort
 * options into Fiscal model terms.
 */
using AutoMapper;
using CyroRex.Data;
using CyroRex.Data.Extensions;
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
using CyroRex.Data.Querying;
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
    [Route("api/[controller]")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [Produces("application/json")]
    public class FiscalsController : CustomControllerBase
    {
        /// <summary>
        /// Used only by GetAll, to turn include and sort DTOs into options against the Fiscal
        /// model.
        /// </summary>
        private readonly IMapper mapper;
        private readonly IFiscalService fiscalService;

        /// <summary>
        /// Both dependencies are checked here, so a missing registration fails when the controller
        /// is built rather than partway through a request.
        /// </summary>
        public FiscalsController(IMapper mapper, IFiscalService fiscalService)
        {
            this.mapper        = mapper ?? throw new ArgumentNullException(nameof(mapper));
            this.fiscalService = fiscalService ?? throw new ArgumentNullException(nameof(fiscalService));
        }

        [HttpGet]
        [ProducesResponseType(typeof(QueryResultDto<FiscalDto>), 200)]
        [ProducesResponseType(typeof(QueryCountResultDto), 200)]
        public async Task<IActionResult> GetAll(
            [FromQuery, ModelBinder(typeof(QueryFilterModelBinder))] FiscalQueryFilter queryFilter,
            [FromQuery, ModelBinder] IncludeOptionsDto includeOpts,
            [FromQuery, ModelBinder] SortOptionsDto    sortOpts,
            [FromQuery, ModelBinder] CountOptions      countOpts,
            [FromQuery, ModelBinder] Pagination        pagination,
            CancellationToken cancellationToken)
        {
            // A count request returns as soon as the count is known, so include, sort and the
            // listing query are never built; pagination is still passed so the count result can
            // carry it.
            if (countOpts)
            {
                var count = await fiscalService.Count(Principal, queryFilter, cancellationToken);
                return Ok(QueryCountResultDto.Create(count, pagination));
            }
            // Absent include or sort DTOs fall back to empty option sets, so the query always has
            // non-null options.
            var includeOptions = includeOpts?.ToModel<FiscalDto, Fiscal>(mapper) ?? new IncludeOptions<Fiscal>();
            var sortOptions    = sortOpts?.ToModel<FiscalDto, Fiscal>(mapper) ?? new SortOptions<Fiscal>();

            // Filter and pagination go in as set at binding, with no changes; the service gets the
            // whole query and does all filtering, paging and access checks.
            var query = new FiscalQuery(sortOptions, includeOptions)
            {
                Filter     = queryFilter,
                Pagination = pagination
            };

            var result = await fiscalService.GetAll(Principal, query, cancellationToken);
            // Each Fiscal in the result is projected through FiscalDto.Create, so the response
            // keeps the result's paging shape but carries DTOs.
            return Ok(result.Project(FiscalDto.Create));
        }

        [AllowAnonymous]
        [HttpGet("{id}")]
        [Consumes("application/json")]
        [ProducesResponseType(typeof(FiscalDto), 200)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> Get(string id, CancellationToken cancellationToken)
        {
            // The route id is the fiscal's name, and it is percent-decoded first, so a request for
            // "Till%201" looks up "Till 1".
            var fiscalName = Uri.UnescapeDataString(id);
            var fiscal     = await fiscalService.GetByName(Principal, fiscalName, cancellationToken);
            // A null result from the service becomes a 404 and not an error.
            if (fiscal != null)
            {
                return Ok(FiscalDto.Create(fiscal));
            }

            return NotFound();
        }

        [HttpPost]
        [Consumes("application/json")]
        [ProducesResponseType(typeof(FiscalDto), 201)]
        [ProducesResponseType(typeof(HttpError), 400)]
        public async Task<IActionResult> Post(
            FiscalDto fiscalDto, CancellationToken cancellationToken)
        {
            // A null body gives a null model, which still goes to the service, so any validation
            // of a missing body happens there.
            var fiscal = fiscalDto?.ToModel();
            try
            {
                fiscal = await fiscalService.Create(Principal, fiscal, cancellationToken);
            }
            catch (ValidationException ex)
            {
                // Service validation errors are stored under the key "fiscalDto", which lines them
                // up with the request body parameter.
                ModelState.AddModelErrors(nameof(fiscalDto), ex);
                return BadRequest(ModelState);
            }

            fiscalDto = FiscalDto.Create(fiscal);
            // The Location header points at the Get action for the saved fiscal, built from the
            // model the service returned and not from the request.
            return Created(GetResourceUrl(fiscal), fiscalDto);
        }

        [HttpPut("{id}")]
        [Consumes("application/json")]
        [ProducesResponseType(typeof(FiscalDto), 200)]
        [ProducesResponseType(typeof(FiscalDto), 201)]
        [ProducesResponseType(typeof(HttpError), 400)]
        public async Task<IActionResult> Put(
            string id, FiscalDto fiscalDto, CancellationToken cancellationToken)
        {
            // Unlike Post, a missing body is rejected here before any other work.
            if (fiscalDto == null) throw new ArgumentNullException(nameof(fiscalDto));

            var fiscalName = Uri.UnescapeDataString(id);

            var fiscal = fiscalDto.ToModel();
            // Whether this is a create is taken from the model before saving, because that flag
            // decides between 201 and 200 after UpdateOrCreate returns.
            var isNew  = fiscal.IsNew();

            // The model's own validation errors and a rename check are gathered together, so a
            // single 400 can report all of them before the service is called.
            ModelState.AddModelErrors(nameof(fiscalDto), fiscal);
            // The name works as the key and can't change through PUT: for route "Till%201", a body
            // name of "Till 1" passes, but "Till 2" adds a read-only error on Name.
            if (fiscal.Name != fiscalName) ModelState.AddReadOnlyMemberModelError(() => fiscalDto.Name);
            if (!ModelState.IsValid) return BadRequest(ModelState);

            try
            {
                // Errors found in the model itself were already turned away above, so this catch
                // only handles validation done by the service, for example against stored data.
                fiscal = await fiscalService.UpdateOrCreate(Principal, fiscal, cancellationToken);
            }
            catch (ValidationException ex)
            {
                ModelState.AddModelErrors(nameof(fiscalDto), ex);
                return BadRequest(ModelState);
            }

            fiscalDto = FiscalDto.Create(fiscal);
            // A new fiscal answers 201 with a Location header, and an existing one answers 200
            // with the updated DTO.
            if (isNew) return Created(GetResourceUrl(fiscal), fiscalDto);
            return Ok(fiscalDto);
        }

        [HttpDelete("{id}")]
        [ProducesResponseType(typeof(FiscalDto), 200)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> Delete(string id, CancellationToken cancellationToken)
        {
            var fiscalName = Uri.UnescapeDataString(id);
            // The service returns the deleted fiscal so it can be echoed back, or null when no
            // fiscal had that name, which becomes a 404.
            var fiscal     = await fiscalService.DeleteByName(Principal, fiscalName, cancellationToken);
            if (fiscal != null)
            {
                return Ok(FiscalDto.Create(fiscal));
            }

            return NotFound();
        }

        [HttpPost("{id}/open_drawer")]
        [ProducesResponseType(200)]
        public async Task<IActionResult> OpenDrawer(string id, CancellationToken cancellationToken)
        {
            var fiscalName = Uri.UnescapeDataString(id);

            // The action returns 204 when the service call completes; any exception from the
            // service passes through this action unhandled.
            await fiscalService.OpenDrawer(Principal, fiscalName, cancellationToken);

            return NoContent();
        }

        [HttpPost("{id}/cash_transfer")]
        [Consumes("application/json")]
        [ProducesResponseType(typeof(DailySalesReportDto), 200)]
        public async Task<IActionResult> CreateCashTransfer(
            string id, CashTransferDto cashTransferDto, CancellationToken cancellationToken)
        {
            if (cashTransferDto == null) throw new ArgumentNullException(nameof(cashTransferDto));

            var fiscalName = Uri.UnescapeDataString(id);

            var cashTransfer = cashTransferDto.ToModel();
            DailySalesReport currentDsr;
            try
            {
                // The service returns the current daily sales report after recording the transfer,
                // and that report is what the response sends back.
                currentDsr = await fiscalService.CreateCashTransfer(Principal, fiscalName, cashTransfer, cancellationToken);
            }
            catch (ValidationException ex) when (ex.Model == cashTransfer)
            {
                // The catch filter takes only ValidationExceptions whose Model is this same
                // transfer object; validation errors about anything else pass through.
                ModelState.AddModelErrors(nameof(cashTransfer), ex);
                return BadRequest(ModelState);
            }

            return Ok(DailySalesReportDto.Create(currentDsr));
        }

        [HttpPost("{id}/print_record_copy")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(HttpError), 400)]
        public async Task<IActionResult> PrintRecordCopy(
            string id, RecordCopyContext context, CancellationToken cancellationToken)
        {
            var fiscalName = Uri.UnescapeDataString(id);

            try
            {
                await fiscalService.PrintRecordCopy(Principal, fiscalName, context, cancellationToken);
            }
            catch (ValidationException ex) when (ex.Model == context)
            {
                // Only validation errors tied to this request's context object become a 400; other
                // ValidationExceptions from the service pass through this action unhandled.
                ModelState.AddModelErrors(nameof(context), ex);
                return BadRequest(ModelState);
            }

            return NoContent();
        }

        [HttpPost("{id}/print_last_record_copy")]
        [ProducesResponseType(200)]
        public async Task<IActionResult> PrintLastRecordCopy(string id, CancellationToken cancellationToken)
        {
            var fiscalName = Uri.UnescapeDataString(id);

            // Takes no body, so nothing here is validated, and the action answers 204 once the
            // service call completes.
            await fiscalService.PrintLastRecordCopy(Principal, fiscalName, cancellationToken);

            return NoContent();
        }

        [HttpPost("{id}/print_overview_sales_report")]
        [ProducesResponseType(200)]
        public async Task<IActionResult> PrintOverviewSalesReport(
            string id, CancellationToken cancellationToken)
        {
            var fiscalName = Uri.UnescapeDataString(id);

            await fiscalService.PrintOverviewSalesReport(Principal, fiscalName, cancellationToken);

            return NoContent();
        }

        [HttpPost("{id}/print_summary_interval_sales_report")]
        [Consumes("application/json")]
        [ProducesResponseType(200)]
        public async Task<IActionResult> PrintSummaryIntervalSalesReport(
            string id, IntervalSalesReportContext context, CancellationToken cancellationToken)
        {
            var fiscalName = Uri.UnescapeDataString(id);

            try
            {
                await fiscalService.PrintSummaryIntervalSalesReport(Principal, fiscalName, context, cancellationToken);
            }
            catch (ValidationException ex) when (ex.Model == context)
            {
                // Same filtered handling as the detailed report below: only errors about this
                // context object are reported as model errors under "context".
                ModelState.AddModelErrors(nameof(context), ex);
                return BadRequest(ModelState);
            }

            return NoContent();
        }

        [HttpPost("{id}/print_detailed_interval_sales_report")]
        [Consumes("application/json")]
        [ProducesResponseType(200)]
        public async Task<IActionResult> PrintDetailedIntervalSalesReport(
            string id, IntervalSalesReportContext context, CancellationToken cancellationToken)
        {
            var fiscalName = Uri.UnescapeDataString(id);

            try
            {
                await fiscalService.PrintDetailedIntervalSalesReport(Principal, fiscalName, context, cancellationToken);
            }
            catch (ValidationException ex) when (ex.Model == context)
            {
                ModelState.AddModelErrors(nameof(context), ex);
                return BadRequest(ModelState);
            }

            return NoContent();
        }

        [HttpPost("{id}/daily_sales_report")]
        [ProducesResponseType(typeof(DailySalesReportDto), 200)]
        public async Task<IActionResult> DoDailySalesReport(string id, CancellationToken cancellationToken)
        {
            var fiscalName = Uri.UnescapeDataString(id);

            // Unlike the print actions, this returns content: the daily sales report the service
            // hands back, sent as a DTO with 200.
            var currentDsr = await fiscalService.DoDailySalesReport(Principal, fiscalName, cancellationToken);

            return Ok(DailySalesReportDto.Create(currentDsr));
        }

        [HttpPost("{id}/daily_sales_report_copy")]
        [Consumes("application/json")]
        [ProducesResponseType(200)]
        public async Task<IActionResult> PrintDailySalesReportCopy(
            string id, DailySalesReportCopyContext context, 
            CancellationToken cancellationToken)
        {
            var fiscalName = Uri.UnescapeDataString(id);

            try
            {
                // Errors about the context are returned as 400; any other failure passes through
                // this action unhandled.
                await fiscalService.PrintDailySalesReportCopy(Principal, fiscalName, context, cancellationToken);
            }
            catch (ValidationException ex) when (ex.Model == context)
            {
                ModelState.AddModelErrors(nameof(context), ex);
                return BadRequest(ModelState);
            }

            return NoContent();
        }

        [HttpPost("{id}/last_daily_sales_report_copy")]
        [ProducesResponseType(200)]
        public async Task<IActionResult> PrintLastDailySalesReportCopy(string id, CancellationToken cancellationToken)
        {
            var fiscalName = Uri.UnescapeDataString(id);

            // Takes only the fiscal name, with no context to validate, and answers 204.
            await fiscalService.PrintLastDailySalesReportCopy(Principal, fiscalName, cancellationToken);

            return NoContent();
        }

        [HttpPost("{id}/print_nonfiscal_record")]
        [Consumes("application/json")]
        [ProducesResponseType(200)]
        public async Task<IActionResult> PrintNonfiscalRecord(
            string id, NonfiscalRecordContext context, CancellationToken cancellationToken)
        {
            var fiscalName = Uri.UnescapeDataString(id);

            try
            {
                // Only validation errors about this record context become a 400.
                await fiscalService.PrintNonfiscalRecord(Principal, fiscalName, context, cancellationToken);
            }
            catch (ValidationException ex) when (ex.Model == context)
            {
                ModelState.AddModelErrors(nameof(context), ex);
                return BadRequest(ModelState);
            }

            return NoContent();
        }

        private string GetResourceUrl(Fiscal resource)
        {
            if (resource == null) throw new ArgumentNullException(nameof(resource));
            // The URL names the Get action and uses the model's GetId value as the route id.
            return Url.Action(nameof(Get), new { id = resource.GetId() });
        }
    }
}
