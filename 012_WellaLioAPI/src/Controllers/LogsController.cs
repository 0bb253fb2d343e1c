/*
 * Serves the application's logs as a downloadable ZIP archive. The action first checks the Accept
 * header and answers 406 with a problem-details body unless ZIP or any type is accepted. It then
 * asks the client for storage info, which is optional and used only to name the download. Next it
 * has the logging service build an archive file and streams it back. The file is disposed and
 * deleted after the response completes, or deleted at once if building the result throws.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Diagnostics;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using WellaLio.API.DTOs.ProblemDetails;
using WellaLio.API.Logging;
using Swashbuckle.AspNetCore.Annotations;

namespace WellaLio.API.Controllers;

[ApiVersion("1.0")]
[ApiController]
[Route("api/v{version:apiVersion}/logs")]
public sealed class LogsController : ControllerBase
{
    private const string ZipMediaType = "application/zip";
    private const string AnyMediaType = "*/*";

    private readonly ILoggingService _loggingService;
    private readonly Client _client;

    public LogsController(ILoggingService loggingService, IClientProvider clientProvider)
    {
        Guard.IsNotNull(clientProvider);

        _loggingService = loggingService;
        _client = clientProvider.GetClient();
    }

    [HttpGet]
    [Produces(ZipMediaType)]
    [ProducesErrorResponseType(typeof(ProblemDetails))]
    [SwaggerOperation(Description =
        "Návratový formát, v ktorom sú vrátené denníky aplikácie určuje hodnota \"Accept\" HTTP hlavičky. Uveďte hodnotu \"application/zip\" pre ZIP archív.")]
    [ResponseCache(Location = ResponseCacheLocation.None, Duration = 0, NoStore = true)]
    public async Task<IActionResult> GetAllAsync(CancellationToken cancellationToken = default)
    {
        // Each Accept value may hold a comma-separated list with parameters, so
        // "application/zip;q=0.9, text/plain" becomes ["application/zip", "text/plain"]. A null
        // entry counts as empty.
        var acceptedTypes = Request.Headers.Accept
            .SelectMany(v => (v ?? string.Empty).Split(','))
            .Select(v => v.Split(';')[0].Trim())
            .ToList();
        // Only the ZIP type is matched case-insensitively. A request with no Accept header yields
        // an empty list and so gets 406.
        if (!acceptedTypes.Contains(ZipMediaType, StringComparer.OrdinalIgnoreCase) && !acceptedTypes.Contains(AnyMediaType))
        {
            var apiProblem = new ApiProblemDetails
            {
                Title = "Požiadavka nemôže byť akceptovaná.",
                Detail = $"Požadovaný typ obsahu '{Request.Headers.Accept}' nie je podporovaný.",
                Status = StatusCodes.Status406NotAcceptable
            };
            return new ObjectResult(apiProblem)
            {
                StatusCode = apiProblem.Status
            };
        }

        StorageInfo storageInfo = null;
        // Any failure here, cancellation included, is swallowed so logs can still be downloaded.
        // The generic file name is used instead.
        try
        {
            storageInfo = await _client.GetStorageInfoAsync(cancellationToken).ConfigureAwait(false);
        }
        catch (Exception)
        {
        }

        var archivePath = _loggingService.CreateLogsArchive();
        try
        {
            // With storage info the name carries product name, version and serial number, e.g.
            // "GarleLia-X-1.2-123-Logs.zip"; without it the fixed "GarleLia-Logs.zip" is used.
            var fileName = storageInfo != null
                ? $"GarleLia-{storageInfo.Product.Name}-{storageInfo.Product.Version}-{storageInfo.Product.SerialNumber}-Logs.zip"
                : "GarleLia-Logs.zip";
            // The stream is not disposed here because the result reads it after the action
            // returns. It is released in the completion callback.
            var fileStream = System.IO.File.OpenRead(archivePath);
            var fileInfo = new FileInfo(archivePath);
            var stream = new FileStreamResult(fileStream, ZipMediaType)
            {
                FileDownloadName = fileName,
                LastModified = fileInfo.LastWriteTimeUtc
            };

            // The callback runs after the response has been sent, so the archive is removed only
            // once streaming is done. Delete errors are ignored.
            Response.OnCompleted(async () =>
            {
                await fileStream.DisposeAsync();
                try
                {
                    System.IO.File.Delete(fileStream.Name);
                }
                catch (Exception)
                {
                }
            });

            return stream;
        }
        catch
        {
            // If the result could not be built, the archive would otherwise stay on disk.
            try
            {
                System.IO.File.Delete(archivePath);
            }
            catch (Exception)
            {

            }

            // A bare rethrow keeps the original stack trace.
            throw;
        }
    }
}
