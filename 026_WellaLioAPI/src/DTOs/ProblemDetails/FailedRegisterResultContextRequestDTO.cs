using System;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs.ProblemDetails;

public sealed class FailedRegisterResultContextRequestDTO
{
    public FailedRegisterResultContextRequestDTO()
    {
    }

    /// <summary>
    /// Turns the identifiers into strings; a null ExternalId stays null.
    /// </summary>
    public FailedRegisterResultContextRequestDTO(FailedRegisterResultContextRequest request)
    {
        if (request is null)
            throw new ArgumentNullException(nameof(request));

        Id = request.Id.ToString();
        ExternalId = request.ExternalId?.ToString();
        OriginUUID = request.OriginUUID.ToString();
    }

    public string? Id { get; set; }
    public string? ExternalId { get; set; }
    /// <summary>
    /// OriginUUID is set by the constructor above, or filled through its setter when the
    /// parameterless one is used.
    /// </summary>
    public string? OriginUUID { get; set; }
}
