using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using CommunityToolkit.Diagnostics;

using Microsoft.AspNetCore.Mvc;

using WellaLio.API.Controllers.Examples;
using WellaLio.API.DTOs;
using WellaLio.API.DTOs.Queries;

using Swashbuckle.AspNetCore.Annotations;
using Swashbuckle.AspNetCore.Filters;

namespace WellaLio.API.Controllers;

/// <summary>
/// <para>
/// Zoskupuje endpointy pre operácie nad dátovým úložiskom (storage) – zistenie informácií o úložisku,
/// zoznamu dostupných zariadení a čísla poslednej účtenky.
/// </para>
/// </summary>
[ApiVersion("1.0")]
[ApiController]
[Route("api/v{version:apiVersion}/storage")]
[Produces("application/json")]
public sealed class StorageController : ControllerBase
{
    private readonly WellaLio.Client _client;
    private readonly WellaLio.StorageDeviceManager _storageDeviceManager;


    public StorageController(WellaLio.IClientProvider clientProvider, WellaLio.StorageDeviceManager storageDeviceManager)
    {
        Guard.IsNotNull(clientProvider, nameof(clientProvider));
        Guard.IsNotNull(storageDeviceManager, nameof(storageDeviceManager));

        // The client is resolved once per controller instance, so all actions on one request share
        // the same client.
        _client = clientProvider.GetClient();
        _storageDeviceManager = storageDeviceManager;
    }


    /// <summary>
    /// Získava informácie o úložisku v ktorom sa zaznamenávajú zdaniteľné faktúry.
    /// </summary>
    /// <param name="cancellationToken">Token pre preruenia operácie.</param>
    /// <returns> Vráti informácie o úložisku v ktorom sa zaznamenávajú zdaniteľné faktúry. </returns>
    /// <remarks>
    /// Sample request:
    ///
    ///     GET /api/v1/storage/info
    ///
    /// </remarks>
    [HttpGet("info")]
    [ProducesResponseType(typeof(StorageInfoDTO), 200)]
    [ProducesErrorResponseType(typeof(Microsoft.AspNetCore.Mvc.ProblemDetails))]
    [SwaggerOperation(
        Description = "Vráti informácie o úložisku, ktoré je zvolené v konfigurácii aplikácie."
    )]
    public async Task<ActionResult<StorageInfoDTO>> GetInfoAsync(CancellationToken cancellationToken)
    {
        // ConfigureAwait(false) carries no context across the await; the DTO built afterwards does
        // not depend on the request context.
        WellaLio.Core.Data.StorageInfo storageInfo = await _client.GetStorageInfoAsync(cancellationToken).ConfigureAwait(false);

        var dto = new StorageInfoDTO(storageInfo);
        return dto;
    }


    /// <summary>
    /// Získava zoznam dostupných úložísk pre uložisko protokolu.
    /// </summary>    
    /// <remarks>
    /// Sample request:
    ///
    ///     GET /api/v1/storage/devices
    ///     
    /// </remarks>
    [HttpGet("devices")]
    [ProducesResponseType(typeof(System.Collections.Generic.ICollection<StorageDeviceDTO>), 200)]
    [ProducesErrorResponseType(typeof(Microsoft.AspNetCore.Mvc.ProblemDetails))]
    [SwaggerResponseExample(200, typeof(StorageControllerExamples.SuccessfulResultExample))]
    [SwaggerOperation(
        Description = "Ide o zoznam dostupných úložísk, ktoré sú " +
                      "pripojené k počítaču. Pre použitie niektorého zo zariadení je potrebné " +
                      "aktualizovať v nastaveniach aplikácie port chráneného dátového úložiska."
    )]
    public async Task<ActionResult<System.Collections.Generic.ICollection<StorageDeviceDTO>>> GetDevices()
    {
        var storageDevices = await _storageDeviceManager.GetAllDevicesAsync().ConfigureAwait(false);
        // The devices are materialized into a list so the response is a complete collection; when
        // no devices are attached it is an empty list with 200, not 204.
        var deviceDtoCollection = storageDevices.Select(device => new StorageDeviceDTO(device)).ToList();

        Microsoft.AspNetCore.Mvc.ActionResult<System.Collections.Generic.ICollection<StorageDeviceDTO>> result = deviceDtoCollection;
        return result;
    }


    /// <summary>
    /// Id posledného záznamu. Ak posledný záznam nebol nájdený, vráti status 204.
    /// </summary>
    /// <param name="filter">Filter podľa kódu pokladnice.</param>
    /// <param name="cancellationToken">Token pre preruenia operácie.</param>
    /// <response code="200">OK</response>
    /// <response code="204">No Content</response>
    [HttpGet("last_receipt_number")]
    [ProducesResponseType(typeof(ReceiptIdDTO), 200)]
    [ProducesResponseType(204)]
    public async Task<ActionResult<ReceiptIdDTO>> GetStorageLastReceiptIdAsync(
        [FromQuery] CashRegisterCodeFilterDTO filter,
        CancellationToken cancellationToken)
    {
        // Model binding usually yields a non-null filter for query parameters, so this guard
        // enforces the precondition explicitly before the cast below.
        Guard.IsNotNull(filter, nameof(filter));

        // The query value is cast straight to ORPCode; any validation of the register code rests
        // on the filter DTO and the client.
        var receiptId = await _client.GetStorageLastReceiptIdAsync(
            (WellaLio.ORPCode)filter.CashRegisterCode,
            cancellationToken
        ).ConfigureAwait(false);

        // A null result means no receipt was found for this register, and it is reported as 204
        // rather than as an error.
        if (receiptId != null)
            return new ReceiptIdDTO(receiptId);

        return NoContent();
    }
}
