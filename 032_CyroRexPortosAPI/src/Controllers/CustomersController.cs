using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.AspNetCore.Mvc;
using CyroRex.mPOS.Core.Services;
using CyroRex.Portos.API.Core.Models.Queries;
using CyroRex.Portos.API.Core.DTOs;
using CyroRex.Portos.API.Extensions;
using Microsoft.AspNetCore.Authorization;
using CyroRex.Portos.API.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.API.Core.Extensions;
using CyroRex.Portos.API.ModelBinders;
using CyroRex.Data;
using CyroRex.Data.Querying;
using CyroRex.Data.Extensions;
using System.Web.Http;

namespace CyroRex.Portos.API.Controllers
{
    /// <summary>
    /// Every action requires an authenticated caller; the caller's Principal is passed to each
    /// service call.
    /// </summary>
    [Authorize]
    [ApiVersion("1.0")]
    [ApiController]
    [Route("api/[controller]")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [Produces("application/json")]
    public class CustomersController : CustomControllerBase
    {
        #region Constructors

        /// <summary>
        /// Both dependencies are required; a null one fails at construction rather than on the
        /// first request.
        /// </summary>
        public CustomersController(
            IMapper mapper,
            ICustomerService customerService)
        {
            // The mapper is needed only to translate DTO-based include and sort options in GetAll.
            this.mapper = mapper
                ?? throw new ArgumentNullException(nameof(mapper));

            this.customerService = customerService
                ?? throw new ArgumentNullException(nameof(customerService));
        }

        #endregion

        #region GetAll

        /// <response code="200">
        /// <para>
        /// Only returns the <see cref="QueryCountResultDto"/> object when 
        /// <see cref="CountOptions.Query"/> is true.
        /// </para>
        /// Returns the "normal" <see cref="QueryResultDto{T}"/> object if 
        /// <see cref="CountOptions.Default"/> or <see cref="CountOptions.ResultAndQuery"/>.
        /// </response>
        [HttpGet]
        [ProducesResponseType(typeof(QueryCountResultDto), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(QueryResultDto<CustomerDto>), (int)HttpStatusCode.OK)]
        public async Task<IActionResult> GetAll(
            [FromQuery, ModelBinder(typeof(QueryFilterModelBinder))] 
            CustomerQueryFilter queryFilter,
            [FromQuery, ModelBinder] 
            IncludeOptionsDto includeOpts,
            [FromQuery, ModelBinder] 
            SortOptionsDto sortOpts,
            [FromQuery, ModelBinder] 
            Core.Models.Queries.CountOptions countOpts,
            [FromQuery, ModelBinder] 
            Pagination pagination,
            CancellationToken cancellationToken)
        {
            // Execute count operation
            if (countOpts)
            {
                // In count mode only the filter is applied; sorting, includes and the item query
                // are skipped, and pagination is used only to shape the count result.
                var total = await customerService.Count(
                    Principal,
                    queryFilter,
                    cancellationToken);

                // Pagination is passed along so the count result can describe paging for the given
                // total.
                var countResult = QueryCountResultDto
                    .Create(total, pagination);

                return Ok(countResult);
            }
            // Execute query
            else
            {
                // Include and sort options are given in terms of CustomerDto and mapped onto
                // Customer; when the binder yields nothing, empty options are used so the query
                // never carries null option sets.
                var includeOptions = includeOpts
                    ?.ToModel<CustomerDto, Customer>(mapper)
                    ?? new IncludeOptions<Customer>();

                var sortOptions = sortOpts
                    ?.ToModel<CustomerDto, Customer>(mapper)
                    ?? new SortOptions<Customer>();

                var query = new CustomerQuery(sortOptions, includeOptions)
                {
                    Filter = queryFilter,
                    Pagination = pagination
                };

                var queryResult = await customerService.GetAll(
                    Principal,
                    query,
                    cancellationToken);

                // Each Customer in the result is projected to a CustomerDto, keeping the paging
                // and counting data of the query result.
                var queryResultDto = queryResult
                    .Project(CustomerDto.Create);

                return Ok(queryResultDto);
            }
        }

        #endregion

        #region Get

        /// <response code="200">
        /// Returns the requested resource.
        /// </response>
        /// <response code="404">
        /// If a resource with the specified identifier could not be found.
        /// </response>
        [HttpGet("{id}")]
        [Consumes("application/json")]
        [ProducesResponseType(typeof(CustomerDto), (int)HttpStatusCode.OK)]
        [ProducesResponseType((int)HttpStatusCode.NotFound)]
        public async Task<IActionResult> Get(
            string id,
            CancellationToken cancellationToken)
        {
            // The route segment may carry an escaped card number, so it is unescaped before
            // lookup; the same decoding is applied in Put and Delete so all three address a
            // customer by the same key.
            var cardId = Uri.UnescapeDataString(id);

            // Try to get resource
            var customer = await customerService.GetByCardId(
                Principal,
                cardId,
                cancellationToken);

            // If exists, return it
            if (customer != null)
            {
                // Only customers found by card id are returned; a null lookup falls through to
                // 404.
                return Ok(CustomerDto.Create(customer));
            }
           
            // Otherwise, return 404 not found
            return NotFound();
        }

        #endregion

        #region Create

        /// <summary>
        /// Create a new resource.
        /// </summary>
        /// <param name="customerDto">
        /// <para>
        /// The body of the request must contain an object of type <see cref="CustomerDto"/> 
        /// representing the resource to be created.
        /// </para>
        /// </param>
        /// <response code="201">
        /// <para>
        /// Returns the newly created resource.
        /// </para>
        /// <para>
        /// Example:
        /// </para>  
        /// <code>201 Created</code>
        /// <code>Access-Control-Allow-Origin: *</code>
        /// <code>Access-Control-Expose-Headers: Location</code>
        /// <code>Cache-Control: no-cache</code>
        /// <code>Content-Type: application/json; charset=utf-8</code>
        /// <code></code>
        /// <code>{</code>
        /// <code>  "id": "IZHcDJPTDKR",</code>
        /// <code>  "name": "Customer1",</code>
        /// <code>  "cardId": "IZHcDJPTDKR",</code>
        /// <code>  ...</code>
        /// <code>}</code>
        /// </response>
        /// <response code="400">
        /// <para>
        /// If the operation failed to validate the model.
        /// </para>
        /// <para>
        /// Example:
        /// </para>
        /// <code>400 Bad Request</code>
        /// <code>Cache-Control: no-cache</code>
        /// <code>Content-Type: application/json; charset=utf-8</code>
        /// <code></code>
        /// <code>{</code>
        /// <code>  "customerDto": [</code>
        /// <code>    "The Code field is required.",</code>
        /// <code>    "The Name field is required."</code>
        /// <code>  ]</code>
        /// <code>}</code>
        /// </response>
        [HttpPost]
        [Consumes("application/json")]
        [ProducesResponseType(typeof(HttpError), (int)HttpStatusCode.BadRequest)]
        [ProducesResponseType(typeof(CustomerDto), (int)HttpStatusCode.Created)]
        public async Task<IActionResult> Post(
            CustomerDto customerDto,
            CancellationToken cancellationToken)
        {      
            // Map dto to resource
            var customer = customerDto
                ?.ToModel();

            // Try to create the resource
            try
            {
                // The service returns the stored customer, which replaces the local one so the
                // response and Location URL reflect what was actually saved.
                customer = await customerService.Create(
                    Principal,
                    customer,
                    cancellationToken);
            }
            // Check for validation errors
            catch (Validation.ValidationException ex)
            {
                // Service validation failures are reported under the "customerDto" key, matching
                // the parameter name, so errors appear against the request body.
                ModelState.AddModelErrors(nameof(customerDto), ex);
                return BadRequest(ModelState);
            }

            // Map resource to dto
            customerDto = CustomerDto.Create(customer);
            // The Location header points at the Get action for the new customer's id.
            return Created(GetResourceUrl(customer), customerDto);
        }

        #endregion

        #region Update/Create

        /// <summary>
        /// Update an existing resource.
        /// </summary>
        /// <remarks>
        /// <para>
        /// If <paramref name="id"/> represents a resource that does not exist, a new resource is created, 
        /// and then returned.
        /// </para>
        /// </remarks>
        /// <param name="customerDto">
        /// <para>
        /// The body of the request must contain an object of type <see cref="CustomerDto"/> 
        /// representing the resource to be updated.
        /// </para>
        /// An exception will be thrown when either of the <see cref="CustomerDto.Id"/> or 
        /// <see cref="CustomerDto.CardId"/> is set and the <paramref name="id"/> does not match 
        /// any of them.
        /// </param>
        /// <response code="200">
        /// Returns the modified resource. 
        /// </response>
        /// <response code="201">
        /// Returns the newly created resource.
        /// </response>
        /// <response code="400">
        /// If the operation failed to update the resource due to invalid data.
        /// </response>
        [HttpPut("{id}")]
        [Consumes("application/json")]
        [ProducesResponseType(typeof(HttpError), (int)HttpStatusCode.BadRequest)]
        [ProducesResponseType(typeof(CustomerDto), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(CustomerDto), (int)HttpStatusCode.Created)]
        public async Task<IActionResult> Put(
            string id,
            CustomerDto customerDto,
            CancellationToken cancellationToken)
        {
            // Unlike Post, a missing body is rejected by throwing rather than by returning 400.
            if (customerDto == null)
                throw new ArgumentNullException(nameof(customerDto));

            var cardId = Uri.UnescapeDataString(id);                  

            // Map dto to resource
            var customer = customerDto.ToModel();
            // Taken before the service call because the returned customer no longer reflects
            // whether it was new; this flag alone decides between 201 Created and 200 OK.
            var isNew = customer.IsNew();

            // Check ModelState
            ModelState.AddModelErrors(nameof(customerDto), customer);

            // The route id must equal the body's card id; a mismatch is recorded as an attempt to
            // change a read-only member, so a PUT can never move a customer to another card
            // number.
            if (customer.CardId != cardId)
                ModelState.AddReadOnlyMemberModelError(() => customerDto.CardId);

            // Model errors from the customer itself and the card id check are gathered first, so
            // the service is called only with data that passed both.
            if (!ModelState.IsValid)
                return BadRequest(ModelState);

            // Try to update or create resource
            try
            {
                // Validation done by the service may still reject data that passed the local
                // checks; those errors go into the same ModelState under the same key.
                customer = await customerService.UpdateOrCreate(
                    Principal,
                    customer,
                    cancellationToken);
            }
            // Check for validation errors
            catch (Validation.ValidationException ex)
            {
                ModelState.AddModelErrors(nameof(customerDto), ex);
                return BadRequest(ModelState);
            }

            // Map resource to dto
            customerDto = CustomerDto.Create(customer);

            // If the resource is new return Created
            if (isNew)
                return Created(GetResourceUrl(customer), customerDto);

            // Otherwise, return Ok
            return Ok(customerDto);
        }

        #endregion

        #region Delete

        /// <summary>
        /// Deletes an existing resource.
        /// </summary>
        /// <response code="200">
        /// Returns the deleted resource.
        /// </response>
        /// <response code="404">
        /// If a resource with the specified identifier could not be found.
        /// </response>
        [HttpDelete("{id}")]
        [ProducesResponseType(typeof(CustomerDto), (int)HttpStatusCode.OK)]
        [ProducesResponseType((int)HttpStatusCode.NotFound)]
        public async Task<IActionResult> Delete(
            string id,
            CancellationToken cancellationToken)
        {
            // Delete returns the removed customer, so a null result from the service means no
            // customer had this card id and yields 404.
            var cardId = Uri.UnescapeDataString(id);

            // Try to delete the resource
            var customer = await customerService.DeleteByCardId(
                Principal,
                cardId,
                cancellationToken);

            // If exists, return it
            if (customer != null)
            {
                return Ok(CustomerDto.Create(customer));
            }

            // Otherwise, return 404 not found
            return NotFound();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Builds the URL of the Get action for a saved customer; a null customer is rejected since
        /// no id could be taken from it.
        /// </summary>
        private string GetResourceUrl(Customer resource)
        {
            if (resource == null)
                throw new ArgumentNullException(nameof(resource));

            // Uses the customer's GetId value as the route id of Get, which Get treats as a card
            // id.
            return Url.Action(
                nameof(Get),
                new { id = resource.GetId() });
        }

        #endregion

        #region Members

        /// <summary>
        /// Set once in the constructor and never null afterwards.
        /// </summary>
        private readonly IMapper mapper;
        private readonly ICustomerService customerService;

        #endregion
    }
}
