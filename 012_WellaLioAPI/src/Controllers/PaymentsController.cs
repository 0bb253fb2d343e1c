using System;
using System.Net.Mime;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using WellaLio.API.Controllers.Examples;
using WellaLio.API.DTOs;
using WellaLio.API.DTOs.ProblemDetails;
using Swashbuckle.AspNetCore.Annotations;
using Swashbuckle.AspNetCore.Filters;

namespace WellaLio.API.Controllers
{
    /// <summary>
    /// QR payment endpoints: create a payment, read its state, render it and print a non-delivery
    /// notice, all keyed by the transaction id the payment service returns.
    /// </summary>
    [ApiVersion("1.0")]
    [ApiController]
    [Route("api/v{version:apiVersion}/payments")]
    public sealed class PaymentsController : ControllerBase
    {
        private readonly Client _client;

        /// <summary>
        /// Inicializuje novú inštanciu triedy <see cref="PaymentsController"/>.
        /// </summary>
        /// <param name="clientProvider">Poskytoval klienta.</param>
        public PaymentsController(IClientProvider clientProvider)
        {
            ArgumentNullException.ThrowIfNull(clientProvider);

            _client = clientProvider.GetClient();
        }

        /// <summary>
        /// Vytvorí QR platbu.
        /// </summary>
        /// <param name="paymentRequest">Požiadavka na vytvorenie QR platby.</param>
        /// <param name="cancellationToken">Token, ktorý je možné použiť pre zrušenie požiadavky.</param>
        /// <returns>
        /// Informácie o QR platbe.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// Parameter <paramref name="paymentRequest"/> je <c>null</c>.
        /// </exception>
        /// <remarks>
        /// Volanie slúži pre získanie identifikátora QR platby, čo predstavuje úvodný krok realizácie QR platby.
        /// Parameter nastavenia štandardnej meny (podľa ISO 4217) pokladnice je definovaný pri aktivácii pokladnice.
        /// ID platby generuje systém Finančnej správy. Nadradená aplikácia by si mala ID platby uchovať pre prípad,
        /// že nastane chyba v ďalšom procese spracovania platby.
        /// Stav platby je možné opakovane získať práve na základe ID platby.
        /// </remarks>
        [HttpPost("qr")]
        [Consumes(MediaTypeNames.Application.Json)]
        [Produces(MediaTypeNames.Application.Json)]
        [ProducesResponseType(typeof(QrPaymentDTO), StatusCodes.Status201Created)]
        [ProducesResponseType(typeof(QrPaymentProblemDetails), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(QrPaymentInitializationProblemDetails), StatusCodes.Status500InternalServerError)]
        [SwaggerResponseExample(StatusCodes.Status201Created, typeof(PaymentsControllerExamples.CreatedQrPaymentExample))]
        [SwaggerResponseExample(StatusCodes.Status500InternalServerError, typeof(PaymentsControllerExamples.QrPaymentInitializationProblemDetailsExExample))]
        [SwaggerOperation(Description = "Volanie slúži pre získanie identifikátora QR platby, čo predstavuje úvodný krok realizácie QR platby. ID platby generuje systém Finančnej správy. Nadradená aplikácia by si mala ID platby uchovať pre prípad, že nastane chyba v ďalšom procese spracovania platby. Stav platby je možné opakovane získať práve na základe ID platby.")]
        public async Task<ActionResult<QrPaymentDTO>> CreateQrPayment(QrPaymentRequestDTO paymentRequest, CancellationToken cancellationToken)
        {
            // The [ApiController] binding normally rejects a missing body, but the explicit check
            // keeps the contract when the method is called directly.
            if (paymentRequest is null)
                throw new ArgumentNullException(nameof(paymentRequest));

            var qrPaymentRequest = paymentRequest.ToQrPaymentRequest();
            IQrPaymentSession qrPaymentSession = await _client.QrPaymentService.InitiatePaymentAsync(qrPaymentRequest, cancellationToken).ConfigureAwait(false);

            var qrPayment = qrPaymentSession.Payment;
            var result = QrPaymentDTO.Create(qrPayment, qrPaymentSession.PaymentStatus);

            // Responds 201 with a Location header pointing at GetQrPayment; the requested API
            // version is passed as a route value because the route template contains {version},
            // and without it the link could not be generated.
            return CreatedAtAction(nameof(GetQrPayment), new { id = qrPayment.TransactionId, version = HttpContext.GetRequestedApiVersion()?.ToString() }, result);
        }

        /// <summary>
        /// Získa QR platbu.
        /// </summary>
        /// <param name="waitToCompletion">Hodnota <c>True</c> pre čakanie na dokončenie spracovania QR platby.</param>
        /// <param name="id">Požadovaný identifikátor QR platby.</param>
        /// <param name="cancellationToken">Token, ktorý je možné použiť pre zrušenie požiadavky.</param>
        /// <returns>
        /// Informácie o QR platbe.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// Parameter <paramref name="id"/> je <c>null</c>.
        /// </exception>
        /// <remarks>
        /// <para>
        /// Vráti informácie o QR platbe.
        /// </para>
        /// <para><b>Implementačná poznámka:</b></para>
        /// <para>
        /// Pokladnica neuchováva príliš dlho údaje o už dokončených QR platbách. Preto je dôležité, aby nadradená aplikácia počkala na dokončenie spracovania QR platby predtým, ako pristúpi zaznamenanými údajmi o vytvorenom daňovom doklade k obratu (predaju).
        /// </para>
        /// </remarks>
        [HttpGet("qr/{id}")]
        [Consumes(MediaTypeNames.Application.Json)]
        [Produces(MediaTypeNames.Application.Json)]
        [ProducesResponseType(typeof(QrPaymentDTO), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(QrPaymentNotFoundProblemDetails), StatusCodes.Status404NotFound)]
        [SwaggerResponseExample(StatusCodes.Status200OK, typeof(PaymentsControllerExamples.CreatedQrPaymentExample))]
        [SwaggerResponseExample(StatusCodes.Status404NotFound, typeof(PaymentsControllerExamples.QrPaymentNotFoundProblemDetailsExExample))]
        [SwaggerOperation(Description = "Vráti informácie o QR platbe.")]
        public async Task<ActionResult<QrPaymentDTO>> GetQrPayment([FromRoute, BindRequired] string id, [FromQuery(Name = "await")] bool? waitToCompletion = false, CancellationToken cancellationToken = default)
        {
            // The id is wrapped as a transaction id without further checks here; its validation,
            // if any, happens in that type.
            var transactionId = new QrPaymentTransactionId(id);
            IQrPaymentSession session = await _client.QrPaymentService.FindPaymentSessionAsync(transactionId, cancellationToken).ConfigureAwait(false);
            // An unknown or already expired session yields 404 with a problem body built from a
            // not-found exception, so clients see the same shape as other payment errors.
            if (session is null)
                return NotFound(CreatePaymentNotFound(transactionId));

            // With await=true the request blocks until the session completes or the request is
            // cancelled; otherwise the current snapshot is returned. A null query value behaves
            // like false.
            var payment = waitToCompletion.GetValueOrDefault() ? await session.Completion.WaitAsync(cancellationToken).ConfigureAwait(false) : session.Payment;
            // The status is read from the session after any wait, so it reflects the state reached
            // at completion.
            var result = QrPaymentDTO.Create(payment, session.PaymentStatus);

            return Ok(result);
        }

        /// <summary>
        /// Vykreslí QR platbu.
        /// </summary>
        /// <param name="id">Požadovaný identifikátor QR platby.</param>
        /// <param name="renderRequest">Požiadavka na vykreslenie QR platby.</param>
        /// <param name="cancellationToken">Token, ktorý je možné použiť pre zrušenie požiadavky.</param>
        /// <returns>
        /// Bez návratovej hodnoty.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// Parameter <paramref name="id"/> je <c>null</c>.
        /// Parameter <paramref name="renderRequest"/> je <c>null</c>.
        /// </exception>
        /// <remarks>
        /// Vyvolá zobrazenie QR platby metódou zobrazenia špecifikovanou v tele požiadavky.
        /// </remarks>
        [HttpPost("qr/{id}/render")]
        [Consumes(MediaTypeNames.Application.Json)]
        [Produces(MediaTypeNames.Application.Json)]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesResponseType(typeof(QrPaymentNotFoundProblemDetails), StatusCodes.Status404NotFound)]
        [ProducesResponseType(typeof(QrPaymentProblemDetails), StatusCodes.Status500InternalServerError)]
        [SwaggerResponseExample(StatusCodes.Status404NotFound, typeof(PaymentsControllerExamples.QrPaymentNotFoundProblemDetailsExExample))]
        [SwaggerOperation(Description = "Vyvolá zobrazenie QR platby metódou zobrazenia špecifikovanou v tele požiadavky.")]
        public async Task<IActionResult> RenderQrPayment([FromRoute, BindRequired] string id, QrPaymentRenderRequestDTO renderRequest, CancellationToken cancellationToken)
        {
            // The body names the renderer used to show the payment; without a body there is
            // nothing to render, so it is rejected.
            if (renderRequest is null)
                throw new ArgumentNullException(nameof(renderRequest));

            var transactionId = new QrPaymentTransactionId(id);
            // Returns 204 with no body; errors such as an unknown id surface as exceptions from
            // the service, not from this method.
            await _client.QrPaymentService.RenderPaymentAsync(transactionId, renderRequest.RendererName, cancellationToken).ConfigureAwait(false);

            return NoContent();
        }

        /// <summary>
        /// Vytlačí potvrdenie o nedoručení QR platby.
        /// </summary>
        /// <param name="id">Požadovaný identifikátor QR platby.</param>
        /// <param name="cancellationToken">Token, ktorý je možné použiť pre zrušenie požiadavky.</param>
        /// <returns>
        /// Bez návratovej hodnoty.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// Parameter <paramref name="id"/> je <c>null</c>.
        /// </exception>
        /// <remarks>
        /// Vyvolá tlač potvrdenia o neprijatí QR platby v prípade, ak pokladnica v stanovenom limite nezíska potvrdenie o jej zrealizovaní.
        /// </remarks>
        [HttpPost("qr/{id}/print_non_delivery_notice")]
        [Produces(MediaTypeNames.Application.Json)]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesResponseType(typeof(QrPaymentNotFoundProblemDetails), StatusCodes.Status404NotFound)]
        [ProducesResponseType(typeof(QrPaymentProblemDetails), StatusCodes.Status500InternalServerError)]
        [SwaggerResponseExample(StatusCodes.Status404NotFound, typeof(PaymentsControllerExamples.QrPaymentNotFoundProblemDetailsExExample))]
        [SwaggerOperation(Description = "Vyvolá tlač potvrdenia k nespracovaniu QR platby v prípade, ak pokladnica v stanovenom limite nezíska potvrdenie o jej zrealizovaní.")]
        public async Task<IActionResult> PrintQrPaymentNonDeliveryNotice([FromRoute, BindRequired] string id, CancellationToken cancellationToken)
        {
            // Asks the register to print a notice for a payment that was not confirmed in time;
            // success is signalled only by 204.
            var transactionId = new QrPaymentTransactionId(id);
            await _client.QrPaymentService.PrintPaymentNonDeliveryNoticeAsync(transactionId, cancellationToken).ConfigureAwait(false);

            return NoContent();
        }

        /// <summary>
        /// Builds the 404 body from a not-found exception so its content matches the one produced
        /// when the service itself throws.
        /// </summary>
        private static QrPaymentNotFoundProblemDetails CreatePaymentNotFound(QrPaymentTransactionId transactionId)
        {
            QrPaymentNotFoundException exception = new(transactionId);

            return new QrPaymentNotFoundProblemDetails(exception);
        }
    }
}
