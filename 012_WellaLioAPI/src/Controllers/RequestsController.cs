/*
 * Exposes a versioned HTTP API that turns JSON bodies and query strings into requests for one
 * client object and maps that client's results back into response DTOs. The constructor fetches
 * the client from the injected provider. Every action then follows the same path: reject a null
 * bound argument, convert the DTO into the client's request or filter type, await the client call,
 * and wrap the result in a DTO. Registration and print actions switch the status to 202 when the
 * client result does not report success, and they keep the same body shape as the 200 case. List
 * actions answer HEAD with only a count in a range header, and GET with the matching results plus
 * the same header. One action starts processing of pending requests through a call it does not
 * await and replies 202 at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mime;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using WellaLio.API.DTOs;
using WellaLio.API.DTOs.ProblemDetails;
using WellaLio.API.DTOs.Queries;
using WellaLio.API.Validators;
using Swashbuckle.AspNetCore.Filters;

namespace WellaLio.API.Controllers
{
    using CancellationToken = System.Threading.CancellationToken;
    using Guard = CommunityToolkit.Diagnostics.Guard;

    /// <summary>
    /// Versioned JSON endpoints that forward cash register registrations, queries and print
    /// requests to the client obtained from the provider. Every registration endpoint answers 200
    /// when the garleLia system processed the request and 202 when the service kept it but processing
    /// did not succeed, so callers must check the status code as well as the body.
    /// </summary>
    [ApiVersion("1.0")]
    [ApiController]
    [Route("api/v{version:apiVersion}/requests")]
    [Produces(MediaTypeNames.Application.Json)]
    public sealed class RequestsController : ControllerBase
    {
        /// <summary>
        /// Set once in the constructor and read by every action of this controller instance.
        /// Nothing in the controller replaces or releases it.
        /// </summary>
        private readonly Client _client;

        /// <summary>
        /// ASP.NET Core creates a controller for each request by default, so the provider is asked
        /// for a client on every request. Whether clients are cached or shared is decided inside
        /// the provider.
        /// </summary>
        public RequestsController(IClientProvider clientProvider)
        {
            // Throws ArgumentNullException when no provider is supplied, so the failure shows up
            // at construction instead of as a null reference inside an action.
            Guard.IsNotNull(clientProvider);

            // All actions depend on this call succeeding. If GetClient throws, no action of this
            // controller can run for that request.
            _client = clientProvider.GetClient();
        }

        /// <summary>
        /// Sends receipt registration request to the garleLia system.
        /// </summary>
        /// <remarks>
        /// Returns the receipt registration result.<br/>
        /// The <paramref name="registerRequestContext"/> parameter is the context for the receipt registration request.<br/>
        /// </remarks>
        [HttpPost("receipts")]
        [Consumes(MediaTypeNames.Application.Json)]
        [ProducesResponseType(typeof(RegisterReceiptResultDTO), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(RegisterReceiptResultDTO), StatusCodes.Status202Accepted)]
        [ProducesResponseType(typeof(ApiValidationProblemDetails), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(IApiProblemDetails), StatusCodes.Status500InternalServerError)]
        [SwaggerRequestExample(
            typeof(RegisterCashRegisterReceiptRequestContextDTO),
            typeof(Examples.RequestsControllerExamples.RegisterCashRegisterReceiptRequestContextDTOExample)
        )]
        [SwaggerResponseExample(
            StatusCodes.Status200OK,
            typeof(Examples.RequestsControllerExamples.SuccessfulyProcessedRegisterCashRegisterReceiptResultDTOExample)
        )]
        [SwaggerResponseExample(
            StatusCodes.Status202Accepted,
            typeof(Examples.RequestsControllerExamples.AcceptedRegisterCashRegisterReceiptResultDTOExample)
        )]
        [SwaggerResponseExample(
            StatusCodes.Status400BadRequest,
            typeof(Examples.RequestsControllerExamples.RegisterCashRegisterReceiptValidationProblemDetailsExample)
        )]
        [SwaggerResponseExample(
            StatusCodes.Status500InternalServerError,
            typeof(Examples.RequestsControllerExamples.ProblemDetailsExExample)
        )]
        public async Task<ActionResult<RegisterReceiptResultDTO>> RegisterReceipt(
            [FromBody] RegisterReceiptRequestContextDTO registerRequestContext,
            CancellationToken cancellationToken
        )
        {
            // A null body value stops the action before any conversion or client call. The
            // exception goes to whatever exception handling the application has configured.
            if (registerRequestContext is null) { throw new ArgumentNullException(nameof(registerRequestContext)); }

            // The print section is optional. When it is absent, the null-conditional operator
            // leaves printContext null, and the receipt is sent without print instructions.
            var printContext = registerRequestContext.Print?.ToRegisterReceiptPrintContext();
            // Converts the request part to the client's receipt request type. This action uses
            // ToRegisterReceiptRequest, while the other receipt actions call ToRequest on their
            // own DTOs.
            var request = registerRequestContext.Request.ToRegisterReceiptRequest();
            // Declared before the try block so the result stays in scope for the status check and
            // the DTO mapping after it.
            RegisterReceiptResult result;
            try
            {
                // The overload depends on whether a print context exists. For example, a body with
                // only "Request" goes to the two-argument overload, and a body with both sections
                // goes to the three-argument one. ASP.NET Core has no synchronization context, so
                // reading Response after ConfigureAwait(false) is still valid.
                result = printContext is not null
                    ? await _client.RegisterReceiptAsync(request, printContext, cancellationToken)
                        .ConfigureAwait(false)
                    : await _client.RegisterReceiptAsync(request, cancellationToken)
                        .ConfigureAwait(false);
            }
            catch (System.ArgumentException)
            {
                throw;
            }

            // Comparing with true instead of negating means any value other than true takes this
            // branch. If IsSuccessful is a nullable bool, a null value is also treated as not
            // successful.
            if (result.IsSuccessful != true)
            {
                // set 202 Accepted if registration failed
                Response.StatusCode = StatusCodes.Status202Accepted;
            }

            // The DTO is built from the client result in both branches. A 202 therefore carries
            // the same body schema as a 200, and the caller reads the failure details from it.
            var resultDTO = new RegisterReceiptResultDTO(result);
            // Returning the bare value produces an object result with no status code of its own.
            // The response keeps the status already set: 202 on failure, otherwise the default
            // 200.
            return resultDTO;
        }

        /// <summary>
        /// Sends paragon receipt registration request to the garleLia system.
        /// </summary>
        /// <remarks>
        /// Returns the receipt registration result.<br/>
        /// The <paramref name="registerRequestContext"/> parameter is the context for the receipt registration request.<br/>
        /// </remarks>
        [HttpPost("receipts/paragon")]
        [Consumes(MediaTypeNames.Application.Json)]
        [ProducesResponseType(typeof(RegisterReceiptResultDTO), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(RegisterReceiptResultDTO), StatusCodes.Status202Accepted)]
        [ProducesResponseType(typeof(ApiValidationProblemDetails), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(IApiProblemDetails), StatusCodes.Status500InternalServerError)]
        [SwaggerRequestExample(
            typeof(RegisterParagonReceiptRequestContextDTO),
            typeof(Examples.RequestsControllerExamples.RegisterParagonReceiptRequestContextDTOExample)
        )]
        [SwaggerResponseExample(
            StatusCodes.Status200OK,
            typeof(Examples.RequestsControllerExamples.SuccessfulyProcessedRegisterCashRegisterReceiptResultDTOExample)
        )]
        [SwaggerResponseExample(
            StatusCodes.Status202Accepted,
            typeof(Examples.RequestsControllerExamples.AcceptedRegisterCashRegisterReceiptResultDTOExample)
        )]
        [SwaggerResponseExample(
            StatusCodes.Status400BadRequest,
            typeof(Examples.RequestsControllerExamples.RegisterCashRegisterReceiptValidationProblemDetailsExample)
        )]
        [SwaggerResponseExample(
            StatusCodes.Status500InternalServerError,
            typeof(Examples.RequestsControllerExamples.ProblemDetailsExExample)
        )]
        public async Task<ActionResult<RegisterReceiptResultDTO>> RegisterParagonReceipt(
            [FromBody] RegisterParagonReceiptRequestContextDTO registerRequestContext,
            CancellationToken cancellationToken
        )
        {
            // Same guard as the plain receipt action. A null paragon context is rejected before
            // ToRequest runs.
            if (registerRequestContext is null) { throw new ArgumentNullException(nameof(registerRequestContext)); }

            // Paragon receipts reuse the optional print section. A missing section means the
            // registration is sent without printing.
            var printContext = registerRequestContext.Print?.ToRegisterReceiptPrintContext();
            // The paragon request DTO converts itself with ToRequest. The object it returns is
            // passed to the same RegisterReceiptAsync overloads that the other receipt actions
            // use.
            var request = registerRequestContext.Request.ToRequest();
            // The overload is again chosen by the presence of a print context. No try block
            // surrounds this call, so any exception from the client propagates unchanged.
            var result = printContext is not null
                ? await _client.RegisterReceiptAsync(request, printContext, cancellationToken).ConfigureAwait(false)
                : await _client.RegisterReceiptAsync(request, cancellationToken).ConfigureAwait(false);
            // Any result other than an explicit true, such as false, sends 202 with the result
            // body instead of 200.
            if (result.IsSuccessful != true)
            {
                // set 202 Accepted if registration failed
                Response.StatusCode = StatusCodes.Status202Accepted;
            }

            // Uses the same DTO type as the plain receipt action, so clients can parse every
            // receipt endpoint with one model.
            var resultDTO = new RegisterReceiptResultDTO(result);
            return resultDTO;
        }

        /// <summary>
        /// Sends invoice receipt registration request to the garleLia system.
        /// </summary>
        /// <remarks>
        /// Returns the receipt registration result.<br/>
        /// The <paramref name="registerRequestContext"/> parameter is the context for the receipt registration request.<br/>
        /// </remarks>
        [HttpPost("receipts/invoice")]
        [Consumes(MediaTypeNames.Application.Json)]
        [ProducesResponseType(typeof(RegisterReceiptResultDTO), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(RegisterReceiptResultDTO), StatusCodes.Status202Accepted)]
        [ProducesResponseType(typeof(ApiValidationProblemDetails), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(IApiProblemDetails), StatusCodes.Status500InternalServerError)]
        [SwaggerRequestExample(
            typeof(RegisterInvoiceReceiptRequestContextDTO),
            typeof(Examples.RequestsControllerExamples.RegisterInvoiceReceiptRequestContextDTOExample)
        )]
        [SwaggerResponseExample(
            StatusCodes.Status200OK,
            typeof(Examples.RequestsControllerExamples.SuccessfulyProcessedRegisterCashRegisterReceiptResultDTOExample)
        )]
        [SwaggerResponseExample(
            StatusCodes.Status202Accepted,
            typeof(Examples.RequestsControllerExamples.AcceptedRegisterCashRegisterReceiptResultDTOExample)
        )]
        [SwaggerResponseExample(
            StatusCodes.Status400BadRequest,
            typeof(Examples.RequestsControllerExamples.RegisterCashRegisterReceiptValidationProblemDetailsExample)
        )]
        [SwaggerResponseExample(
            StatusCodes.Status500InternalServerError,
            typeof(Examples.RequestsControllerExamples.ProblemDetailsExExample)
        )]
        public async Task<ActionResult<RegisterReceiptResultDTO>> RegisterInvoiceReceipt(
            [FromBody] RegisterInvoiceReceiptRequestContextDTO registerRequestContext,
            CancellationToken cancellationToken
        )
        {
            // Rejects a null invoice context before any conversion, in the same way as the other
            // registration actions.
            if (registerRequestContext is null) { throw new ArgumentNullException(nameof(registerRequestContext)); }

            // The print section is optional here as well. Without it the call below falls to the
            // overload that takes no print context.
            var printContext = registerRequestContext.Print?.ToRegisterReceiptPrintContext();
            // The invoice DTO supplies its own ToRequest conversion. The endpoint differs from the
            // others only in route and body type.
            var request = registerRequestContext.Request.ToRequest();
            // A body that includes print settings goes to the three-argument overload. Otherwise
            // only the request and the token are passed.
            var result = printContext is not null
                ? await _client.RegisterReceiptAsync(request, printContext, cancellationToken).ConfigureAwait(false)
                : await _client.RegisterReceiptAsync(request, cancellationToken).ConfigureAwait(false);
            // An unsuccessful invoice registration still returns its result, with status 202
            // instead of 200.
            if (result.IsSuccessful != true)
            {
                // set 202 Accepted if registration failed
                Response.StatusCode = StatusCodes.Status202Accepted;
            }

            // The result is mapped to the shared receipt result DTO whatever the outcome.
            var resultDTO = new RegisterReceiptResultDTO(result);
            return resultDTO;
        }

        /// <summary>
        /// Sends invoice paragon receipt registration request to the garleLia system.
        /// </summary>
        /// <remarks>
        /// Returns the receipt registration result.<br/>
        /// The <paramref name="registerRequestContext"/> parameter is the context for the receipt registration request.<br/>
        /// </remarks>
        [HttpPost("receipts/invoice_paragon")]
        [Consumes(MediaTypeNames.Application.Json)]
        [ProducesResponseType(typeof(RegisterReceiptResultDTO), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(RegisterReceiptResultDTO), StatusCodes.Status202Accepted)]
        [ProducesResponseType(typeof(ApiValidationProblemDetails), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(IApiProblemDetails), StatusCodes.Status500InternalServerError)]
        [SwaggerRequestExample(
            typeof(RegisterInvoiceParagonReceiptRequestContextDTO),
            typeof(Examples.RequestsControllerExamples.RegisterInvoiceParagonReceiptRequestContextDTOExample)
        )]
        [SwaggerResponseExample(
            StatusCodes.Status200OK,
            typeof(Examples.RequestsControllerExamples.SuccessfulyProcessedRegisterCashRegisterReceiptResultDTOExample)
        )]
        [SwaggerResponseExample(
            StatusCodes.Status202Accepted,
            typeof(Examples.RequestsControllerExamples.AcceptedRegisterCashRegisterReceiptResultDTOExample)
        )]
        [SwaggerResponseExample(
            StatusCodes.Status400BadRequest,
            typeof(Examples.RequestsControllerExamples.RegisterCashRegisterReceiptValidationProblemDetailsExample)
        )]
        [SwaggerResponseExample(
            StatusCodes.Status500InternalServerError,
            typeof(Examples.RequestsControllerExamples.ProblemDetailsExExample)
        )]
        public async Task<ActionResult<RegisterReceiptResultDTO>> RegisterInvoiceParagonReceipt(
            [FromBody] RegisterInvoiceParagonReceiptRequestContextDTO registerRequestContext,
            CancellationToken cancellationToken
        )
        {
            // Same null guard as the other receipt registrations. Nothing is sent to the client
            // for a null context.
            if (registerRequestContext is null) { throw new ArgumentNullException(nameof(registerRequestContext)); }

            // An absent print section yields a null print context and the overload without
            // printing.
            var printContext = registerRequestContext.Print?.ToRegisterReceiptPrintContext();
            // The invoice paragon request is converted by its own ToRequest and then follows the
            // common registration path.
            var request = registerRequestContext.Request.ToRequest();
            // The overload is selected on the print context, exactly as in the other receipt
            // actions.
            var result = printContext is not null
                ? await _client.RegisterReceiptAsync(request, printContext, cancellationToken).ConfigureAwait(false)
                : await _client.RegisterReceiptAsync(request, cancellationToken).ConfigureAwait(false);
            // Sets 202 for every result whose success flag is not true. The body is still written
            // below.
            if (result.IsSuccessful != true)
            {
                // set 202 Accepted if registration failed
                Response.StatusCode = StatusCodes.Status202Accepted;
            }

            // Wraps the client result in the shared receipt DTO, so the 200 and 202 bodies have
            // the same shape.
            var resultDTO = new RegisterReceiptResultDTO(result);
            return resultDTO;
        }

        /// <summary>
        /// Sends invalid receipt registration request to the garleLia system.
        /// </summary>
        /// <remarks>
        /// Returns the receipt registration result.<br/>
        /// The <paramref name="registerRequestContext"/> parameter is the context for the receipt registration request.<br/>
        /// </remarks>
        [HttpPost("receipts/invalid")]
        [Consumes(MediaTypeNames.Application.Json)]
        [ProducesResponseType(typeof(RegisterReceiptResultDTO), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(RegisterReceiptResultDTO), StatusCodes.Status202Accepted)]
        [ProducesResponseType(typeof(ApiValidationProblemDetails), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(IApiProblemDetails), StatusCodes.Status500InternalServerError)]
        [SwaggerRequestExample(
            typeof(RegisterInvalidReceiptRequestContextDTO),
            typeof(Examples.RequestsControllerExamples.RegisterInvalidReceiptRequestContextDTOExample)
        )]
        [SwaggerResponseExample(
            StatusCodes.Status200OK,
            typeof(Examples.RequestsControllerExamples.SuccessfulyProcessedRegisterCashRegisterReceiptResultDTOExample)
        )]
        [SwaggerResponseExample(
            StatusCodes.Status202Accepted,
            typeof(Examples.RequestsControllerExamples.AcceptedRegisterCashRegisterReceiptResultDTOExample)
        )]
        [SwaggerResponseExample(
            StatusCodes.Status400BadRequest,
            typeof(Examples.RequestsControllerExamples.RegisterCashRegisterReceiptValidationProblemDetailsExample)
        )]
        [SwaggerResponseExample(
            StatusCodes.Status500InternalServerError,
            typeof(Examples.RequestsControllerExamples.ProblemDetailsExExample)
        )]
        public async Task<ActionResult<RegisterReceiptResultDTO>> RegisterInvalidReceipt(
            [FromBody] RegisterInvalidReceiptRequestContextDTO registerRequestContext,
            CancellationToken cancellationToken
        )
        {
            // A null context for an invalid receipt is rejected before any conversion.
            if (registerRequestContext is null) { throw new ArgumentNullException(nameof(registerRequestContext)); }

            // Invalid receipts can also carry an optional print section. A null print context
            // selects the non-printing overload.
            var printContext = registerRequestContext.Print?.ToRegisterReceiptPrintContext();
            // The invalid receipt DTO produces its request through ToRequest and then goes through
            // the common registration path.
            var request = registerRequestContext.Request.ToRequest();
            // The same two RegisterReceiptAsync overloads are used. Only the request object
            // differs from the other receipt actions.
            var result = printContext is not null
                ? await _client.RegisterReceiptAsync(request, printContext, cancellationToken).ConfigureAwait(false)
                : await _client.RegisterReceiptAsync(request, cancellationToken).ConfigureAwait(false);
            // A result that does not report success turns the response into 202. The route name
            // does not change that rule.
            if (result.IsSuccessful != true)
            {
                // set 202 Accepted if registration failed
                Response.StatusCode = StatusCodes.Status202Accepted;
            }

            // The same DTO type is returned here as for every other receipt registration.
            var resultDTO = new RegisterReceiptResultDTO(result);
            return resultDTO;
        }

        /// <summary>
        /// Sends deposit receipt registration request to the garleLia system.
        /// </summary>
        /// <remarks>
        /// Returns the receipt registration result.<br/>
        /// The <paramref name="registerRequestContext"/> parameter is the context for the receipt registration request.<br/>
        /// </remarks>
        [HttpPost("receipts/deposit")]
        [Consumes(MediaTypeNames.Application.Json)]
        [ProducesResponseType(typeof(RegisterReceiptResultDTO), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(RegisterReceiptResultDTO), StatusCodes.Status202Accepted)]
        [ProducesResponseType(typeof(ApiValidationProblemDetails), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(IApiProblemDetails), StatusCodes.Status500InternalServerError)]
        [SwaggerRequestExample(
            typeof(RegisterDepositReceiptRequestContextDTO),
            typeof(Examples.RequestsControllerExamples.RegisterDepositReceiptRequestContextDTOExample)
        )]
        [SwaggerResponseExample(
            StatusCodes.Status200OK,
            typeof(Examples.RequestsControllerExamples.SuccessfulyProcessedRegisterCashRegisterReceiptResultDTOExample)
        )]
        [SwaggerResponseExample(
            StatusCodes.Status202Accepted,
            typeof(Examples.RequestsControllerExamples.AcceptedRegisterCashRegisterReceiptResultDTOExample)
        )]
        [SwaggerResponseExample(
            StatusCodes.Status400BadRequest,
            typeof(Examples.RequestsControllerExamples.RegisterCashRegisterReceiptValidationProblemDetailsExample)
        )]
        [SwaggerResponseExample(
            StatusCodes.Status500InternalServerError,
            typeof(Examples.RequestsControllerExamples.ProblemDetailsExExample)
        )]
        public async Task<ActionResult<RegisterReceiptResultDTO>> RegisterDepositReceipt(
            [FromBody] RegisterDepositReceiptRequestContextDTO registerRequestContext,
            CancellationToken cancellationToken
        )
        {
            // A null deposit context is rejected before any conversion or client call.
            if (registerRequestContext is null) { throw new ArgumentNullException(nameof(registerRequestContext)); }

            // The print section is optional for deposits too. Without it no print context is
            // passed.
            var printContext = registerRequestContext.Print?.ToRegisterReceiptPrintContext();
            // The deposit DTO converts itself with ToRequest. Its result comes back as an ordinary
            // receipt registration result.
            var request = registerRequestContext.Request.ToRequest();
            // Chooses the overload with a print context only when one was built above.
            var result = printContext is not null
                ? await _client.RegisterReceiptAsync(request, printContext, cancellationToken).ConfigureAwait(false)
                : await _client.RegisterReceiptAsync(request, cancellationToken).ConfigureAwait(false);
            // A deposit that did not register successfully answers 202 with its result body.
            if (result.IsSuccessful != true)
            {
                // set 202 Accepted if registration failed
                Response.StatusCode = StatusCodes.Status202Accepted;
            }

            // Maps the deposit result into the shared receipt result DTO.
            var resultDTO = new RegisterReceiptResultDTO(result);
            return resultDTO;
        }

        /// <summary>
        /// Sends withdraw receipt registration request to the garleLia system.
        /// </summary>
        /// <remarks>
        /// Returns the receipt registration result.<br/>
        /// The <paramref name="registerRequestContext"/> parameter is the context for the receipt registration request.<br/>
        /// </remarks>
        [HttpPost("receipts/withdraw")]
        [Consumes(MediaTypeNames.Application.Json)]
        [ProducesResponseType(typeof(RegisterReceiptResultDTO), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(RegisterReceiptResultDTO), StatusCodes.Status202Accepted)]
        [ProducesResponseType(typeof(ApiValidationProblemDetails), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(IApiProblemDetails), StatusCodes.Status500InternalServerError)]
        [SwaggerRequestExample(
            typeof(RegisterWithdrawReceiptRequestContextDTO),
            typeof(Examples.RequestsControllerExamples.RegisterWithdrawReceiptRequestContextDTOExample)
        )]
        [SwaggerResponseExample(
            StatusCodes.Status200OK,
            typeof(Examples.RequestsControllerExamples.SuccessfulyProcessedRegisterCashRegisterReceiptResultDTOExample)
        )]
        [SwaggerResponseExample(
            StatusCodes.Status202Accepted,
            typeof(Examples.RequestsControllerExamples.AcceptedRegisterCashRegisterReceiptResultDTOExample)
        )]
        [SwaggerResponseExample(
            StatusCodes.Status400BadRequest,
            typeof(Examples.RequestsControllerExamples.RegisterCashRegisterReceiptValidationProblemDetailsExample)
        )]
        [SwaggerResponseExample(
            StatusCodes.Status500InternalServerError,
            typeof(Examples.RequestsControllerExamples.ProblemDetailsExExample)
        )]
        public async Task<ActionResult<RegisterReceiptResultDTO>> RegisterWithdrawReceipt(
            [FromBody] RegisterWithdrawReceiptRequestContextDTO registerRequestContext,
            CancellationToken cancellationToken
        )
        {
            // A null withdraw context is rejected before any conversion or client call.
            if (registerRequestContext is null) { throw new ArgumentNullException(nameof(registerRequestContext)); }

            // A missing print section leaves printContext null, so the withdrawal is registered
            // without printing.
            var printContext = registerRequestContext.Print?.ToRegisterReceiptPrintContext();
            // The withdraw DTO supplies its own ToRequest conversion for the shared registration
            // call.
            var request = registerRequestContext.Request.ToRequest();
            // The presence of a print context again decides between the two client overloads.
            var result = printContext is not null
                ? await _client.RegisterReceiptAsync(request, printContext, cancellationToken).ConfigureAwait(false)
                : await _client.RegisterReceiptAsync(request, cancellationToken).ConfigureAwait(false);
            // A withdrawal whose success flag is not true is answered with 202 instead of 200.
            if (result.IsSuccessful != true)
            {
                // set 202 Accepted if registration failed
                Response.StatusCode = StatusCodes.Status202Accepted;
            }

            // The withdrawal result uses the same DTO as every other receipt registration.
            var resultDTO = new RegisterReceiptResultDTO(result);
            return resultDTO;
        }

        /// <summary>
        /// Prints a copy of a registered receipt.
        /// </summary>
        /// <remarks>
        /// Returns the print request result.
        /// </remarks>
        [HttpPost("receipts/print_copy")]
        [ProducesResponseType(typeof(PrintResultDTO), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(PrintResultDTO), StatusCodes.Status202Accepted)]
        [ProducesResponseType(StatusCodes.Status403Forbidden)]
        [ProducesErrorResponseType(typeof(ProblemDetails))]
        [SwaggerResponseExample(
            StatusCodes.Status403Forbidden,
            typeof(Examples.RequestsControllerExamples.ReceiptNotFoundProblemDetailsExample)
        )]
        public async Task<ActionResult<PrintResultDTO>> PrintReceiptCopy(
            [BindRequired, FromQuery] SingleReceiptRegistrationFilterDTO filter,
            CancellationToken cancellationToken
        )
        {
            // The filter is marked BindRequired, so with ApiController a missing value becomes a
            // 400 before the body runs. This check covers a value that was bound as null.
            if (filter is null) { throw new ArgumentNullException(nameof(filter)); }

            // Converts the query DTO into the client's filter that selects a single receipt. The
            // same conversion is used by GetReceipt.
            var receiptFilter = filter.ToSingleReceiptRegistrationFilter();
            // Asks the client to print a copy of the receipt that the filter selects. The token is
            // passed so an aborted request can cancel the call.
            var result = await _client.PrintReceiptCopyAsync(receiptFilter, cancellationToken)
                .ConfigureAwait(false);
            // The DTO is built before the status decision. The order does not matter, because the
            // status only changes the response code and not the body.
            var dto = new PrintResultDTO(result);
            // Any Printed value other than true leads to 202. If Printed is a nullable bool, a
            // null value counts as not printed as well.
            if (result.Printed != true)
            {
                // set 202 Accepted if printing of the receipt copy failed
                Response.StatusCode = StatusCodes.Status202Accepted;
            }

            // As in the registration actions, the bare value keeps whatever status was set on
            // Response.
            return dto;
        }

        /// <summary>
        /// Retrieves receipt registrations.
        /// </summary>
        /// <remarks>
        /// Returns the list of registration results.
        /// </remarks>
        [HttpGet("receipts")]
        [HttpHead("receipts")]
        [ProducesResponseType(typeof(IReadOnlyList<RegisterReceiptResultDTO>), StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesErrorResponseType(typeof(ProblemDetails))]
        [SwaggerResponseExample(
            StatusCodes.Status200OK,
            typeof(Examples.RequestsControllerExamples.RegisterReceiptResultDTOsExample)
        )]
        public async Task<ActionResult<IReadOnlyList<RegisterReceiptResultDTO>>> FindReceiptRegistrations(
            [FromQuery] ReceiptRegistrationFilterDTO filter,
            [FromQuery, ModelBinder] Pagination? pagination,
            CancellationToken cancellationToken
        )
        {
            // Rejects a null filter before building the query. The pagination parameter is allowed
            // to be null.
            if (filter is null) { throw new ArgumentNullException(nameof(filter)); }

            // When no pagination was bound, the query falls back to Pagination.All. The same
            // object then feeds both the query and the range header.
            var pgn = pagination ?? Pagination.All;
            // The receipt-specific filter is built first. The HEAD path converts it further, while
            // the GET path uses it directly.
            var receiptFilter = filter.ToReceiptRegistrationFilter();
            // HEAD and GET share this action. HEAD only counts matches, and GET loads and returns
            // them.
            if (Request.Method == HttpMethods.Head)
            {
                // The HEAD path turns the receipt filter into the general registration filter and
                // counts with CountRegistrationsAsync. GET uses the receipt-specific query, so
                // both conversions must select the same records for the count and the list to
                // agree.
                var filter2 = receiptFilter.ToRegistrationFilter();
                var query = new RegistrationQuery(filter2, pgn);
                var queryResult = await _client
                    .CountRegistrationsAsync(query, cancellationToken)
                    .ConfigureAwait(false);
                // The count is used only for the range header. For example, a total of 42 with a
                // page of 10 produces a header built from both values, and no body is sent.
                Response.Headers.AddContentRange(pgn, queryResult.TotalCount);
                // Returns 204, which matches the response declared for the HEAD case.
                return NoContent();
            }
            else
            {
                // GET builds the receipt-specific query from the same filter and pagination that
                // the HEAD path uses.
                var query = new ReceiptRegistrationQuery(receiptFilter, pgn);
                var queryResult = await _client.FindReceiptRegistrationsAsync(query, cancellationToken)
                    .ConfigureAwait(false);
                // Each item is mapped to RegisterReceiptResultDTO, the type the registration
                // actions return, so list items and single results share one shape.
                var receiptList = queryResult.Select(i => new RegisterReceiptResultDTO(i)).ToReadOnlyCollection();
                // GET sets the same range header as HEAD, from the query result's total count. A
                // client can compare it with the number of items received to decide whether to
                // fetch more.
                Response.Headers.AddContentRange(pgn, queryResult.TotalCount);

                return receiptList;
            }
        }

        /// <summary>
        /// Gets the receipt registration by specified receipt filter.
        /// </summary>
        /// <remarks>
        /// Returns the receipt registration result.
        /// </remarks>
        [HttpGet("receipts/receipt")]
        [ProducesResponseType(typeof(RegisterReceiptResultDTO), StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesErrorResponseType(typeof(ProblemDetails))]
        public async Task<ActionResult<RegisterReceiptResultDTO>> GetReceipt(
            [BindRequired, FromQuery] SingleReceiptRegistrationFilterDTO receiptId,
            CancellationToken cancellationToken
        )
        {
            // The receipt identifier is BindRequired. This check only stops a value that was bound
            // but is null.
            if (receiptId is null) { throw new ArgumentNullException(nameof(receiptId)); }

            // Uses the same single-receipt filter conversion as the print copy action.
            var receiptID = receiptId.ToSingleReceiptRegistrationFilter();
            // The client returns null when nothing matches, which the branch below relies on.
            var receipt = await _client.FindReceiptAsync(receiptID, cancellationToken)
                .ConfigureAwait(false);
            // A found receipt returns 200 with the shared receipt result DTO.
            if (receipt != null)
            {
                var receiptDTO = new RegisterReceiptResultDTO(receipt);
                return receiptDTO;
            }
            else
            {
                // An unmatched filter gives 404 with no body. The ProblemDetails error type
                // declared above may still shape it, depending on framework settings.
                return NotFound();
            }
        }

        /// <summary>
        /// Gets the next available receipt ID by specified cash register code.
        /// </summary>
        /// <remarks>
        /// Returns the next available receipt ID.
        /// </remarks>
        [HttpGet("receipts/next_number")]
        [ProducesResponseType(typeof(ReceiptIdDTO), StatusCodes.Status200OK)]
        public async Task<ActionResult<ReceiptIdDTO>> GetNextReceiptId(
            [FromQuery] CashRegisterCodeFilterDTO filter,
            CancellationToken cancellationToken
        )
        {
            // Guard.IsNotNull throws ArgumentNullException for a null filter, with the same effect
            // as the explicit checks in the other actions.
            Guard.IsNotNull(filter);

            // The cash register code is explicitly converted to ORPCode before the call. If that
            // conversion rejects the value, the action fails before the client is called.
            var receiptId = await _client.GetNextReceiptIdAsync((ORPCode)filter.CashRegisterCode, cancellationToken)
                .ConfigureAwait(false);
            // Wraps the returned identifier in its DTO. This action always answers 200 when the
            // call completes.
            var receiptIdDTO = new ReceiptIdDTO(receiptId);
            return receiptIdDTO;
        }

        /// <summary>
        /// Retrieves current locations.
        /// </summary>
        /// <remarks>
        /// Returns the latest locations or the latest location for a specified cash register code.
        /// </remarks>
        [HttpGet("locations/current")]
        [ProducesResponseType(typeof(IReadOnlyList<RegisterLocationResultDTO>), StatusCodes.Status200OK)]
        [ProducesErrorResponseType(typeof(ProblemDetails))]
        public async Task<ActionResult<IReadOnlyList<RegisterLocationResultDTO>>> GetCurrentLocations(
            [FromQuery] OptionalCashRegisterCodeFilterDTO filter,
            CancellationToken cancellationToken
        )
        {
            // The null-conditional access also tolerates a null filter object. Such a request
            // falls through to the all-locations branch.
            if (filter?.CashRegisterCode is not null)
            {
                // This list holds at most one item, so both branches return a list.
                var locations = new List<RegisterLocationResult>();
                var result = await _client.FindLatestLocationAsync((ORPCode)filter.CashRegisterCode, cancellationToken)
                    .ConfigureAwait(false);
                // An unknown code adds nothing. The response is then an empty list with 200, not
                // 404.
                if (result is not null) { locations.Add(result); }

                // Each location result is mapped to its DTO. The one-item or empty list is
                // returned directly.
                return locations.Select(i => new RegisterLocationResultDTO(i)).ToList();
            }
            else
            {
                // Without a code, the client returns the latest location of every cash register it
                // knows.
                var locations = await _client.GetLatestLocationsAsync(cancellationToken)
                    .ConfigureAwait(false);

                // The sequence is copied to a list before mapping, then mapped into a second list
                // that becomes the response body.
                return locations.ToList().Select(i => new RegisterLocationResultDTO(i)).ToList();
            }
        }

        /// <summary>
        /// Sends a location registration request to the garleLia system.
        /// </summary>
        /// <remarks>
        /// Returns the location registration result.
        /// </remarks>
        [HttpPost("locations")]
        [Consumes(MediaTypeNames.Application.Json)]
        [ProducesResponseType(typeof(RegisterLocationResultDTO), StatusCodes.Status200OK)]
        [ProducesErrorResponseType(typeof(ProblemDetails))]
        public async Task<ActionResult<RegisterLocationResultDTO>> RegisterLocation(
            [FromBody] RegisterLocationRequestDTO registerLocationRequest,
            CancellationToken cancellationToken
        )
        {
            // A null location body is rejected before conversion, so the client never receives a
            // null request.
            if (registerLocationRequest is null) { throw new System.ArgumentNullException(nameof(registerLocationRequest)); }

            // The general location DTO converts itself into the client's location request type.
            var cashRegisterLocation = registerLocationRequest.ToRegisterLocationRequest();
            // All four location actions call this same client method. Only the DTO conversion
            // before it differs.
            var result = await _client.RegisterLocationAsync(cashRegisterLocation, cancellationToken)
                .ConfigureAwait(false);
            // A location registration that does not report success answers 202, as the receipt
            // registrations do.
            if (result.IsSuccessful != true)
            {
                // set 202 Accepted if registration failed
                Response.StatusCode = StatusCodes.Status202Accepted;
            }

            // The result DTO is returned in both cases. The status set above decides between 200
            // and 202.
            var resultDTO = new RegisterLocationResultDTO(result);
            return resultDTO;
        }

        /// <summary>
        /// Sends a GPS location registration request to the garleLia system.
        /// </summary>
        /// <remarks>
        /// Returns the location registration result.
        /// </remarks>
        [HttpPost("locations/gps")]
        [Consumes(MediaTypeNames.Application.Json)]
        [ProducesResponseType(typeof(RegisterLocationResultDTO), StatusCodes.Status200OK)]
        [ProducesErrorResponseType(typeof(ProblemDetails))]
        public async Task<ActionResult<RegisterLocationResultDTO>> RegisterGpsLocation(
            [FromBody] RegisterGpsLocationRequestDTO registerLocationRequest,
            CancellationToken cancellationToken
        )
        {
            // A null GPS location body is rejected before any conversion.
            if (registerLocationRequest is null) { throw new System.ArgumentNullException(nameof(registerLocationRequest)); }

            // The GPS DTO produces its own location request, which then goes through the shared
            // registration call.
            var cashRegisterLocation = registerLocationRequest.ToRegisterLocationRequest();
            // Uses the same RegisterLocationAsync call as the other location endpoints.
            var result = await _client.RegisterLocationAsync(cashRegisterLocation, cancellationToken)
                .ConfigureAwait(false);
            // An unsuccessful GPS registration is answered with 202 and its result body.
            if (result.IsSuccessful != true)
            {
                // set 202 Accepted if registration failed
                Response.StatusCode = StatusCodes.Status202Accepted;
            }

            // GPS results use the same DTO as every other location registration.
            var resultDTO = new RegisterLocationResultDTO(result);
            return resultDTO;
        }

        /// <summary>
        /// Sends a physical address location registration request to the garleLia system.
        /// </summary>
        /// <remarks>
        /// Returns the location registration result.
        /// </remarks>
        [HttpPost("locations/address")]
        [Consumes(MediaTypeNames.Application.Json)]
        [ProducesResponseType(typeof(RegisterLocationResultDTO), StatusCodes.Status200OK)]
        [ProducesErrorResponseType(typeof(ProblemDetails))]
        public async Task<ActionResult<RegisterLocationResultDTO>> RegisterPhysicalAddressLocation(
            [FromBody] RegisterPhysicalAddressLocationRequestDTO registerLocationRequest,
            CancellationToken cancellationToken
        )
        {
            // A null address location body is rejected before any conversion.
            if (registerLocationRequest is null) { throw new System.ArgumentNullException(nameof(registerLocationRequest)); }

            // The address DTO converts itself into a location request for the shared client call.
            var addressLocation = registerLocationRequest.ToRegisterLocationRequest();
            // Sent through the same RegisterLocationAsync method as the other location types.
            var result = await _client.RegisterLocationAsync(addressLocation, cancellationToken)
                .ConfigureAwait(false);
            // A result whose success flag is not true turns the response into 202.
            if (result.IsSuccessful != true)
            {
                // set 202 Accepted if registration failed
                Response.StatusCode = StatusCodes.Status202Accepted;
            }

            // Address results are mapped to the same location result DTO.
            var resultDTO = new RegisterLocationResultDTO(result);
            return resultDTO;
        }

        /// <summary>
        /// Sends an other location registration request to the garleLia system.
        /// </summary>
        /// <remarks>
        /// Returns the location registration result.
        /// </remarks>
        [HttpPost("locations/other")]
        [Consumes(MediaTypeNames.Application.Json)]
        [ProducesResponseType(typeof(RegisterLocationResultDTO), StatusCodes.Status200OK)]
        [ProducesErrorResponseType(typeof(ProblemDetails))]
        public async Task<ActionResult<RegisterLocationResultDTO>> RegisterOtherLocation(
            [FromBody] RegisterOtherLocationRequestDTO registerLocationRequest,
            CancellationToken cancellationToken
        )
        {
            // A null body for the other location type is rejected before any conversion.
            if (registerLocationRequest is null) { throw new System.ArgumentNullException(nameof(registerLocationRequest)); }

            // This DTO supplies its own conversion to the client's location request.
            var cashRegisterLocation = registerLocationRequest.ToRegisterLocationRequest();
            // Uses the shared RegisterLocationAsync call.
            var result = await _client.RegisterLocationAsync(cashRegisterLocation, cancellationToken)
                .ConfigureAwait(false);
            // A failed registration of this location type also answers 202.
            if (result.IsSuccessful != true)
            {
                // set 202 Accepted if registration failed
                Response.StatusCode = StatusCodes.Status202Accepted;
            }

            // The result is returned as the same location DTO as in the other location actions.
            var resultDTO = new RegisterLocationResultDTO(result);
            return resultDTO;
        }

        /// <summary>
        /// Retrieves registrations.
        /// </summary>
        /// <remarks>
        /// Returns the list of registration results.
        /// </remarks>
        [HttpGet]
        [HttpHead]
        [ProducesResponseType(typeof(IReadOnlyList<RegisterResultDTO>), StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesErrorResponseType(typeof(ProblemDetails))]
        [SwaggerResponseExample(
            StatusCodes.Status200OK,
            typeof(Examples.RequestsControllerExamples.RegisterResultDTOsExample)
        )]
        public async Task<ActionResult<IReadOnlyList<RegisterResultDTO>>> FindRegistrations(
            [FromQuery] RegistrationFilterDTO filter,
            [FromQuery, ModelBinder] Pagination? pagination,
            CancellationToken cancellationToken
        )
        {
            // A null filter is rejected. A missing pagination falls back to all results a few
            // lines below.
            if (filter is null) { throw new ArgumentNullException(nameof(filter)); }

            // Converts the query DTO into the general registration filter that the count and find
            // calls both accept.
            var registrationFilter = filter.ToRegistrationFilter();
            var pgn = pagination ?? Pagination.All;
            // The query is built once and shared by the HEAD and GET branches, so the count and
            // the returned page always use the same filter.
            var query = new RegistrationQuery(registrationFilter, pgn);
            // HEAD requests only count matches and return no body.
            if (Request.Method == HttpMethods.Head)
            {
                // Only the count is needed for HEAD, so no registrations are loaded.
                var queryResult = await _client
                    .CountRegistrationsAsync(query, cancellationToken)
                    .ConfigureAwait(false);
                // The header is built from the pagination and the total count. No body follows,
                // which matches the 204 response.
                Response.Headers.AddContentRange(pgn, queryResult.TotalCount);
                return NoContent();
            }
            else
            {
                // GET loads the matching registrations for the requested page.
                var queryResult = await _client.FindRegistrationsAsync(query, cancellationToken)
                    .ConfigureAwait(false);
                // Each item is mapped through the RegisterResultDTO.Create factory instead of a
                // constructor. The factory decides the concrete DTO for each registration.
                var registrations = queryResult.Select(i => RegisterResultDTO.Create(i)).ToReadOnlyCollection();
                // The range header uses the query result's total count, so it describes the whole
                // match set and not just this page.
                Response.Headers.AddContentRange(pgn, queryResult.TotalCount);

                return registrations;
            }
        }

        /// <summary>
        /// Retrieves unprocessed registrations.
        /// </summary>
        /// <remarks>
        /// Returns the list of registration results.
        /// </remarks>
        [HttpGet("unprocessed")]
        [HttpHead("unprocessed")]
        [ProducesResponseType(typeof(IReadOnlyList<RegisterResultDTO>), StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesErrorResponseType(typeof(ProblemDetails))]
        [SwaggerResponseExample(
            StatusCodes.Status200OK,
            typeof(Examples.RequestsControllerExamples.RegisterResultDTOsExample)
        )]
        public async Task<ActionResult<IReadOnlyList<RegisterResultDTO>>> GetUnprocessedRequests(
            [FromQuery] UnprocessedRegistrationFilterDTO filter,
            [FromQuery, ModelBinder] Pagination? pagination,
            CancellationToken cancellationToken
        )
        {
            // A null filter is rejected. Pagination may be absent and then defaults to all
            // results.
            if (filter is null) { throw new ArgumentNullException(nameof(filter)); }

            var pgn = pagination ?? Pagination.All;
            // The unprocessed filter is converted twice, first to its own type and then to the
            // general registration filter. After that, the path matches FindRegistrations exactly.
            var registrationFilter = filter.ToUnprocessedRegistrationFilter()
                .ToRegistrationFilter();
            // One query serves both branches, so the HEAD count and the GET list stay consistent.
            var query = new RegistrationQuery(registrationFilter, pgn);
            // HEAD answers with the count header and status 204.
            if (Request.Method == HttpMethods.Head)
            {
                // Counts pending registrations without loading them.
                var queryResult = await _client
                    .CountRegistrationsAsync(query, cancellationToken)
                    .ConfigureAwait(false);
                // Sets the range header from the total count before returning 204.
                Response.Headers.AddContentRange(pgn, queryResult.TotalCount);
                return NoContent();
            }
            else
            {
                // GET loads the page of registrations that match the unprocessed filter.
                var queryResult = await _client.FindRegistrationsAsync(query, cancellationToken)
                    .ConfigureAwait(false);
                // Uses the same DTO factory as FindRegistrations, so pending and general listings
                // share one item shape.
                var registrations = queryResult.Select(i => RegisterResultDTO.Create(i)).ToReadOnlyCollection();
                // The header reports the total count of matches so that callers can page through
                // pending requests.
                Response.Headers.AddContentRange(pgn, queryResult.TotalCount);

                return registrations;
            }
        }

        /// <summary>
        /// Begins processing of unprocessed registration requests of the specified cash register.
        /// </summary>
        /// <remarks>
        /// Returns 202 Accepted once the processing has been started.
        /// </remarks>
        [HttpPost("unprocessed/process")]
        [ProducesResponseType(StatusCodes.Status202Accepted)]
        [ProducesErrorResponseType(typeof(ProblemDetails))]
        public AcceptedResult ProcessUnprocessedRequests(
            [FromQuery, CashRegisterCode] string cashRegisterCode,
            CancellationToken cancellationToken
        )
        {
            // A request that is already cancelled throws here, before any processing starts. The
            // token is not passed to the client call below, so a later cancellation cannot stop
            // work that has begun.
            cancellationToken.ThrowIfCancellationRequested();

            // The call is not awaited and its return value is ignored. The action returns as soon
            // as the client has accepted the start request, and any outcome of the processing is
            // not part of this response.
            _client.BeginProcessUnprocessedRequests((ORPCode)cashRegisterCode);
            // Returns 202 with no body and no location header.
            return Accepted();
        }
    }
}
