/*
 * Problem details refusing a storage for an unsupported device model:
 * ApiErrorCode.StorageForbiddenDeviceModel and HTTP 403, with the exception message, manufacturer
 * and model.
 */
using System;

namespace WellaLio.API.DTOs.ProblemDetails
{
    public sealed class StorageForbiddenDeviceModelProblemDetails
        : ApiProblemDetails
    {
        public StorageForbiddenDeviceModelProblemDetails()
        {
            Title = "Nepodporovaný model zariadenia pre použité úložisko.";
            Code = ApiErrorCode.StorageForbiddenDeviceModel;
            Status = 403;
            Type = $"https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#-407-storageforbiddendevicemodel";
        }

        public StorageForbiddenDeviceModelProblemDetails(StorageForbiddenDeviceModelException ex)
            : this()
        {
            if (ex is null)
                throw new ArgumentNullException(nameof(ex));

            Detail = ex.Message;
            Manufacturer = ex.Manufacturer;
            Model = ex.Model;
        }

        /// <summary>
        /// Get-only auto-properties, so they can be assigned only in a constructor, and they stay
        /// null after the default constructor.
        /// </summary>
        public string? Manufacturer { get; }
        public string? Model { get; }
    }
}
