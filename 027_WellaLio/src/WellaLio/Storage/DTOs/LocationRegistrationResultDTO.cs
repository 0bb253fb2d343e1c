/*
 * Rebuilds a LocationRegistrationResult from the header and warning that RegistrationResultDTO
 * copies, either of which may be null.
 */
using WellaLio.Core.Data;
#nullable enable


namespace WellaLio.Storage.DTOs;

internal sealed class LocationRegistrationResultDTO
    : RegistrationResultDTO
{
    public LocationRegistrationResultDTO()
    {
    }
    public LocationRegistrationResultDTO(LocationRegistrationResult model)
        : base(model)
    {
    }

    public LocationRegistrationResult ToLocationRegistrationResult()
    {
        // Each part is converted only when present.
        var header = Header?.ToRegistrationResultHeader();
        var warning = Warning?.ToRegistrationResultWarning();

        return (new LocationRegistrationResult(header, warning));
    }
}
