/*
 * Problem details for the case where several storages qualify: ApiErrorCode.StorageAmbiguity and
 * HTTP 500, listing each candidate device from the exception as a StorageDeviceDTO.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using CommunityToolkit.Diagnostics;

namespace WellaLio.API.DTOs.ProblemDetails
{
    public sealed class StorageAmbiguityProblemDetails
        : ApiProblemDetails
    {
        public StorageAmbiguityProblemDetails()
        {
            Title = "Nejednoznačné úložisko";
            Code = ApiErrorCode.StorageAmbiguity;
            Status = 500;
            Type = $"https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#-405-storageambiguity";
        }

        public StorageAmbiguityProblemDetails(AmbiguousStorageException ex)
            : this()
        {
            Guard.IsNotNull(ex);

            Detail = ex.Message;
            // Devices stays null if the exception has no device list; otherwise every device is
            // mapped, in order, into an immutable list.
            Devices = ex.Devices?.Select(device => new StorageDeviceDTO(device)).ToImmutableList();
        }

        public IImmutableList<StorageDeviceDTO>? Devices { get; set; }
    }
}
