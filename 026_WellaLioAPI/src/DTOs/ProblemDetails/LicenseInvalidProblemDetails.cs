/*
 * Problem details for an invalid license: ApiErrorCode.LicenseInvalidError and HTTP 500. It
 * carries the exception message together with the storage result and the feature results, both
 * converted to DTOs.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using CommunityToolkit.Diagnostics;

namespace WellaLio.API.DTOs.ProblemDetails
{
    public sealed class LicenseInvalidProblemDetails
        : ApiProblemDetails
    {
        public LicenseInvalidProblemDetails()
        {
            Title = "Licencia je neplatná";
            Code = ApiErrorCode.LicenseInvalidError;
            Status = 500;
            Type = $"https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#-601-licenseinvaliderror";
        }

        public LicenseInvalidProblemDetails(LicenseInvalidException ex)
            : this()
        {
            // Guard.IsNotNull throws ArgumentNullException for a null exception, the same outcome
            // as the explicit checks in the sibling classes.
            Guard.IsNotNull(ex);

            Detail = ex.Message;
            Storage = ex.Storage != null
                ? new LicenseVerificationResultStorageDTO(ex.Storage)
                : null;
            // The null-conditional keeps Features null when the exception has none. Otherwise each
            // feature is mapped and the results are collected into an immutable list, so an empty
            // feature set gives an empty list, not null.
            Features = ex.Features?.Select(feature => new LicenseVerificationResultFeatureDTO(feature)).ToImmutableList();
        }

        public LicenseVerificationResultStorageDTO? Storage { get; set; }
        public IImmutableList<LicenseVerificationResultFeatureDTO>? Features { get; set; }
    }
}
