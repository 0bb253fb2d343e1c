using System;
using System.IO;
using System.Net.Mime;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Diagnostics;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using WellaLio.API.Controllers.Examples;
using WellaLio.API.DTOs;
using WellaLio.API.DTOs.ProblemDetails;
using WellaLio.API.DTOs.Queries;
using WellaLio.API.Validators;
using Swashbuckle.AspNetCore.Annotations;
using Swashbuckle.AspNetCore.Filters;

namespace WellaLio.API.Controllers;

/// <summary>
/// Printer endpoints: receipt PDFs, printer status and info, non-fiscal text printing and opening
/// the cash drawer.
/// </summary>
[ApiVersion("1.0")]
[ApiController]
[Route("api/v{version:apiVersion}/printers")]
[Produces(MediaTypeNames.Application.Json)]
public class PrintersController : ControllerBase
{
    private readonly Client _client;

    /// <summary>
    /// Inicializuje novú inštanciu triedy <see cref="PrintersController"/>.
    /// </summary>
    /// <param name="clientProvider">Poskytovateľ klienta.</param>
    public PrintersController(IClientProvider clientProvider)
    {
        Guard.IsNotNull(clientProvider);
        _client = clientProvider.GetClient();
    }

    /// <summary>
    /// Získa PDF kópiu daňového dokladu.
    /// </summary>
    /// <param name="filter">Filter pre výber registrácie daňového dokladu.</param>
    /// <param name="cancellationToken">Token, ktorý je možné použiť pre zrušenie požiadavky.</param>
    /// <returns>PDF kópia daňového skladu.</returns>
    /// <exception cref="System.ArgumentNullException">Parameter <paramref name="filter"/> je <c>null</c>.</exception>
    /// <remarks>
    /// Metóda nefunguje s platom pokladnicou.
    /// </remarks>
    [HttpGet("pdf/receipt")]
    [ProducesErrorResponseType(typeof(ProblemDetails))]
    public async Task<ActionResult> GetPdfReceiptStreamAsync([FromQuery, BindRequired] SingleReceiptRegistrationFilterDTO filter, CancellationToken cancellationToken)
    {
        // The filter is bound from the query and marked required; the explicit check covers direct
        // calls.
        ArgumentNullException.ThrowIfNull(filter);

        var outFilter = filter.ToSingleReceiptRegistrationFilter();

        Stream fileStream;
        try
        {
            // A missing receipt file or folder means the receipt was not found and maps to a plain
            // 404; any other failure propagates.
            fileStream = await _client.GetPdfReceiptStreamAsync(outFilter, cancellationToken).ConfigureAwait(false);
        }
        catch (Exception ex) when (ex is FileNotFoundException or DirectoryNotFoundException)
        {
            return NotFound();
        }

        // The result owns the stream and the framework disposes it after writing the response.
        var result = new FileStreamResult(fileStream, MediaTypeNames.Application.Pdf);
        return result;
    }

    /// <summary>
    /// Získa stav tlačiarne.
    /// </summary>
    /// <param name="printerName">Názov tlačiarne.</param>
    /// <param name="cancellationToken">Token, ktorý je možné použiť pre zrušenie požiadavky.</param>
    /// <returns>Stav tlačiarne.</returns>
    /// <remarks>
    /// Chybový stav tlačiarne môže (v závislosti od typu použitého dátového úložiska) znemožniť tlač dokladov, prípadne otvorenie peňažnej zásuvky.
    /// </remarks>
    [HttpGet("status")]
    [ProducesResponseType(typeof(PrinterStatusDTO), StatusCodes.Status200OK)]
    [ProducesErrorResponseType(typeof(ProblemDetails))]
    [SwaggerResponseExample(StatusCodes.Status200OK, typeof(PrintersControllerExamples.SuccessfulPrinterStatusDTOExample))]
    [SwaggerOperation(Description = "Chybový stav tlačiarne môže (v závislosti od typu použitého dátového úložiska) znemožniť tlač dokladov, prípadne otvorenie peňažnej zásuvky.")]
    public async Task<ActionResult<PrinterStatusDTO>> GetPrinterStatus([FromQuery, PrinterNameAttribute] string printerName, CancellationToken cancellationToken)
    {
        // Without a printer name the default printer's status is queried; a given name is cast to
        // PrinterName after attribute validation.
        PrinterStatusInfo status = printerName != null
            ? await _client.GetPrinterStatusInfoAsync((PrinterName)printerName, cancellationToken)
            : await _client.GetPrinterStatusInfoAsync(cancellationToken);

        var result = new PrinterStatusDTO(status);
        return result;
    }

    /// <summary>
    /// Získa informácie danej tlačiarne.
    /// </summary>
    /// <param name="printerName">Názov tlačiarne.</param>
    /// <param name="cancellationToken">Token, ktorý je možné použiť pre zrušenie požiadavky.</param>
    /// <returns>Stav tlačiarne.</returns>
    [HttpGet("{printerName}/info")]
    [ProducesResponseType(typeof(PrinterInfoDTO), StatusCodes.Status200OK)]
    public async Task<ActionResult<PrinterInfoDTO>> GetPrinterInfo([FromRoute, PrinterNameAttribute] string printerName, CancellationToken cancellationToken)
    {
        // The name comes from the route, so it is always present; the explicit cast converts it to
        // PrinterName.
        PrinterInfo info = await _client.GetPrinterInfoAsync((PrinterName)printerName, cancellationToken);

        return new PrinterInfoDTO(info);
    }

    /// <summary>
    /// Vytlačí nefiskálny doklad.
    /// </summary>
    /// <param name="context">Definícia obsahu dokladu a tlač.</param>
    /// <param name="cancellationToken">Token, ktorý je možné použiť pre zrušenie požiadavky.</param>
    /// <returns>Výsledky dokladu.</returns>
    /// <exception cref="System.ArgumentNullException">Parameter <paramref name="context"/> je <c>null</c>.</exception>
    /// <remarks>
    /// Vytlačí nefiskálny doklad na tlačiarni. Vytlačené údaje sa uchovávajú do chráneného dátového úložiska.
    /// </remarks>
    [HttpPost("print")]
    [Consumes(MediaTypeNames.Application.Json)]
    [ProducesResponseType(typeof(PrintResultDTO), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(PrintResultDTO), StatusCodes.Status202Accepted)]
    [ProducesResponseType(typeof(IApiProblemDetails), StatusCodes.Status500InternalServerError)]
    [SwaggerRequestExample(typeof(TextPrintContextDTO), typeof(PrintersControllerExamples.TextPrintContextDTOExample))]
    [SwaggerResponseExample(StatusCodes.Status200OK, typeof(PrintersControllerExamples.SuccessfulPrintResultExample))]
    [SwaggerResponseExample(StatusCodes.Status202Accepted, typeof(PrintersControllerExamples.AcceptedPrintResultExample))]
    [SwaggerOperation(Description = "Vytlačí nefiskálny doklad na tlačiarni. Vytlačené údaje sa uchovávajú do chráneného dátového úložiska.")]
    public async Task<ActionResult<PrintResultDTO>> Print([FromBody] TextPrintContextDTO context, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(context);

        TextPrintContext printContext = context.ToTextPrintContext();
        PrintResult result = await _client.PrintTextAsync(printContext, cancellationToken).ConfigureAwait(false);
        var dto = new PrintResultDTO(result);

        // A 202 instead of 200 tells the client the text was accepted but not confirmed as
        // printed; a null Printed flag counts as not printed. The same body is returned either
        // way.
        if (!result.Printed.GetValueOrDefault())
            Response.StatusCode = StatusCodes.Status202Accepted;

        return dto;
    }

    /// <summary>
    /// Otvorí peňažnú zásuvku.
    /// </summary>
    /// <param name="pin">Číslo pinového výstupu peňažnej zásuvky.</param>
    /// <param name="cancellationToken">Token, ktorý je možné použiť pre zrušenie požiadavky.</param>
    /// <returns>Výsledok otvorenia peňažnej zásuvky.</returns>
    [HttpPost("open_drawer")]
    [ProducesResponseType(typeof(OpenDrawerResultDTO), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(OpenDrawerResultDTO), StatusCodes.Status202Accepted)]
    [ProducesResponseType(typeof(IApiProblemDetails), StatusCodes.Status500InternalServerError)]
    [SwaggerResponseExample(StatusCodes.Status200OK, typeof(PrintersControllerExamples.SuccessfulOpenDawerResultExample))]
    [SwaggerResponseExample(StatusCodes.Status202Accepted, typeof(PrintersControllerExamples.AcceptedOpenDawerResultExample))]
    [SwaggerOperation(Description = "Otvorí peňažnú zásuvku, ak je pripojená do tlačiarne.")]
    public async Task<ActionResult<OpenDrawerResultDTO>> OpenDrawer([FromQuery] DrawerPin? pin, CancellationToken cancellationToken)
    {
        // A null pin is passed on unchanged, leaving the choice of output to the client library.
        OpenDrawerResult result = await _client.OpenDrawerAsync(pin, cancellationToken).ConfigureAwait(false);
        var dto = new OpenDrawerResultDTO(result);

        // As with printing, an unconfirmed or null Opened flag turns the response into 202 with
        // the same body.
        if (!result.Opened.GetValueOrDefault())
            Response.StatusCode = StatusCodes.Status202Accepted;

        return dto;
    }
}
