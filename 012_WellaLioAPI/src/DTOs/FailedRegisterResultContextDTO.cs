/*
 * Converts a failed registration context into a serializable form. The outer DTO wraps a request
 * DTO and an error DTO. The request DTO turns each identifier into a string with ToString.
 */
using System;

namespace WellaLio.API.DTOs;

public sealed class FailedRegisterResultContextRequestDTO
{
    public FailedRegisterResultContextRequestDTO()
    {
    }

    public FailedRegisterResultContextRequestDTO(FailedRegisterResultContextRequest request)
    {
        if (request is null)
            throw new ArgumentNullException(nameof(request));

        Id = request.Id.ToString();
        // ExternalId is optional: the null-conditional call keeps a missing value null, while Id
        // and OriginUUID are converted without any check.
        ExternalId = request.ExternalId?.ToString();
        OriginUUID = request.OriginUUID.ToString();
    }

    public string Id { get; set; }

    public string? ExternalId { get; set; }

    public string OriginUUID { get; set; }
}

public sealed class FailedRegisterResultContextDTO
{
    public FailedRegisterResultContextDTO()
    {
    }

    public FailedRegisterResultContextDTO(FailedRegisterResultContext context)
    {
        if (context is null)
            throw new ArgumentNullException(nameof(context));

        // context.Request is passed on unchecked, so a null request makes the nested constructor
        // throw ArgumentNullException.
        Request = new FailedRegisterResultContextRequestDTO(context.Request);
        Error = new GarleLiaErrorDTO(context.Error);
    }

    public FailedRegisterResultContextRequestDTO Request { get; set; }

    public GarleLiaErrorDTO Error { get; set; }
}
