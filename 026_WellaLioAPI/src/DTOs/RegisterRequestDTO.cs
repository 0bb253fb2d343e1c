/*
 * Holds the fields common to registration requests, together with the base validator that checks
 * them.
 */
using FluentValidation;
using Newtonsoft.Json;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization = MemberSerialization.OptOut)]
public class RegisterRequestDTO
{
    [JsonProperty]
    public string? ExternalId { get; set; }

    [JsonProperty(Required = Required.Always)]
    public RegistrationRequestDataDTO Data { get; set; } = null!;
}

public abstract class RegisterRequestDTOValidator<T> : FluentValidator<T>
    where T : RegisterRequestDTO
{
    protected RegisterRequestDTOValidator()
    {
        // ExternalId may be null. When it is set, ID.IsValid must accept it, and CascadeMode.Stop
        // ends the checks at the first failure.
        RuleFor(m => m.ExternalId).Cascade(CascadeMode.Stop).NotNull().Must(ID.IsValid).When(m => m.ExternalId is not null);
    }
}
