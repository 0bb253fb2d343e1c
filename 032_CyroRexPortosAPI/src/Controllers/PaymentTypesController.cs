/*
 * Serves HTTP create, read, update, delete and list operations for payment types, under an
 * unversioned route and a versioned one, and only for authorized callers. Each action converts
 * between DTOs and models and passes the work to the payment type service, along with the caller's
 * Principal and the request's cancellation token. Validation exceptions from the service become
 * model-state errors and a 400 response. When a resource is created, the 201 response points at
 * the Get action through GetResourceUrl.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using AutoMapper;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.Data;
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Services;
using CyroRex.Portos.API.Extensions;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.API.Core.Models.Queries;
using CyroRex.Portos.API.Core.Extensions;
using CyroRex.Portos.API.ModelBinders;
using CyroRex.Validation;

namespace CyroRex.Portos.API.Controllers
{
    [Authorize]
    [ApiVersion("1.0")]
    [ApiController]
    [Route("api/[controller]")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [Produces("application/json")]
    public class PaymentTypesController : CustomControllerBase
    {
        private readonly IMapper mapper;
        private readonly IPaymentTypeService paymentTypeService;


        /// <summary>
        /// Null dependencies are rejected here, so the actions can use both fields without checks.
        /// </summary>
        public PaymentTypesController(IMapper mapper, IPaymentTypeService paymentTypeService)
        {
            this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            this.paymentTypeService = paymentTypeService ?? throw new ArgumentNullException(nameof(paymentTypeService));
        }


        [HttpGet]
        [ProducesResponseType(typeof(QueryResultDto<PaymentTypeDto>), 200)]
        [ProducesResponseType(typeof(QueryCountResultDto), 200)]
        public async Task<IActionResult> GetAll([FromQuery, ModelBinder(typeof(QueryFilterModelBinder))] PaymentTypeQueryFilter queryFilter
                                              , [FromQuery, ModelBinder] IncludeOptionsDto includeOpts
                                              , [FromQuery, ModelBinder] SortOptionsDto sortOpts
                                              , [FromQuery, ModelBinder] CountOptions countOpts
                                              , [FromQuery, ModelBinder] Pagination pagination
                                              , CancellationToken cancellationToken)
        {
            // When counting is requested, only the filter reaches the service. Includes and
            // sorting are ignored, and pagination is used only to shape the count result.
            if ((bool)countOpts)
            {
                var count = await paymentTypeService.Count(Principal, queryFilter, cancellationToken);

                return Ok(QueryCountResultDto.Create(count, pagination));
            }
            else
            {
                // Include and sort options that are missing fall back to empty ones, so the query
                // is always built with non-null options. The mapper translates DTO member
                // references into PaymentType members.
                var includes = includeOpts?.ToModel<PaymentTypeDto, PaymentType>(mapper) ?? new IncludeOptions<PaymentType>();
                var sorting = sortOpts?.ToModel<PaymentTypeDto, PaymentType>(mapper) ?? new SortOptions<PaymentType>();

                var query = new PaymentTypeQuery(sorting, includes)
                {
                    Filter = queryFilter,
                    Pagination = pagination
                };

                var result = await paymentTypeService.GetAll(Principal, query, cancellationToken);
                // Project turns each returned model into a DTO and keeps the result's surrounding
                // query data.
                return Ok(result.Project(PaymentTypeDto.Create));
            }
        }



        [HttpGet("{id}")]
        [Consumes("application/json")]
        [ProducesResponseType(typeof(PaymentTypeDto), 200)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> Get(byte id, CancellationToken cancellationToken)
        {
            // Payment types are looked up by their byte Number. A null result means none exists
            // and becomes a 404.
            var paymentType = await paymentTypeService.GetByNumber(Principal, id, cancellationToken);

            if (paymentType != null)
            {
                return Ok(PaymentTypeDto.Create(paymentType));
            }

            return NotFound();
        }



        [HttpPost]
        [Consumes("application/json")]
        [ProducesResponseType(typeof(PaymentTypeDto), 201)]
        [ProducesResponseType(typeof(System.Web.Http.HttpError), 400)]
        public async Task<IActionResult> Post([FromBody] PaymentTypeDto paymentTypeDto, CancellationToken cancellationToken)
        {
            // A missing body gives a null model, which is passed to the service unchanged. All
            // validation for creation happens inside the service.
            var paymentType = paymentTypeDto?.ToModel();

            try
            {
                paymentType = await paymentTypeService.Create(Principal, paymentType, cancellationToken);
            }
            catch (ValidationException ex)
            {
                ModelState.AddModelErrors(nameof(paymentTypeDto), ex);

                return BadRequest(ModelState);
            }

            // The response is built from the service's returned model, not the request body, so
            // values set by the service are included.
            paymentTypeDto = PaymentTypeDto.Create(paymentType);

            return Created(GetResourceUrl(paymentType), paymentTypeDto);
        }



        [HttpPut("{id}")]
        [Consumes("application/json")]
        [ProducesResponseType(typeof(PaymentTypeDto), 200)]
        [ProducesResponseType(typeof(PaymentTypeDto), 201)]
        [ProducesResponseType(typeof(System.Web.Http.HttpError), 400)]
        public async Task<IActionResult> Put(byte id, [FromBody] PaymentTypeDto paymentTypeDto, CancellationToken cancellationToken)
        {
            if (paymentTypeDto == null) throw new ArgumentNullException(nameof(paymentTypeDto));

            var paymentType = paymentTypeDto.ToModel();
            // Newness is read from the incoming model before the service call. It later decides
            // between 201 and 200.
            var isNew = paymentType.IsNew();

            // The model's own validation errors are collected first, so one 400 response can
            // report them together with a route mismatch.
            ModelState.AddModelErrors(nameof(paymentTypeDto), paymentType);

            // The body's Number must match the route id. For example, PUT /5 with Number 7 marks
            // Number as read-only and returns 400 without calling the service.
            if (paymentType.Number != id) ModelState.AddReadOnlyMemberModelError(() => paymentTypeDto.Number);

            if (ModelState.IsValid == false) return BadRequest(ModelState);

            try
            {
                // If the service still rejects the model after the local checks, its errors are
                // added under the same DTO name and a 400 is returned.
                paymentType = await paymentTypeService.UpdateOrCreate(Principal, paymentType, cancellationToken);
            }
            catch (ValidationException ex)
            {
                ModelState.AddModelErrors(nameof(paymentTypeDto), ex);

                return BadRequest(ModelState);
            }

            paymentTypeDto = PaymentTypeDto.Create(paymentType);

            if (isNew) return Created(GetResourceUrl(paymentType), paymentTypeDto);

            return Ok(paymentTypeDto);
        }



        [HttpDelete("{id}")]
        [ProducesResponseType(typeof(PaymentTypeDto), 200)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> Delete(byte id, CancellationToken cancellationToken)
        {
            // The service returns the deleted payment type, which is echoed back with a 200, or
            // null, which becomes a 404.
            var paymentType = await paymentTypeService.DeleteByNumber(Principal, id, cancellationToken);

            if (paymentType != null)
            {
                return Ok(PaymentTypeDto.Create(paymentType));
            }

            return NotFound();
        }



        private string GetResourceUrl(PaymentType resource)
        {
            if (resource == null) throw new ArgumentNullException(nameof(resource));

            // Url.Action builds the route to Get from the resource's id, so POST and PUT responses
            // point at the new resource's own endpoint.
            return Url.Action("Get", new { id = resource.GetId() });
        }
    }
}
