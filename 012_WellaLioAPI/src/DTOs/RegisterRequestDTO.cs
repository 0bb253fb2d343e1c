/*
 * Base registration request with an optional ExternalId and required Data, plus a validator base
 * that checks the ExternalId format only when one is supplied.
 */
using FluentValidation;
using Newtonsoft.Json;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Validation;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RegisterRequestDTO
    {
        [JsonProperty]
        public string ExternalId { get; set; }

        [JsonProperty(Required = Required.Always)]
        public RegistrationRequestDataDTO Data { get; set; }
    }

    public abstract class RegisterRequestDTOValidator<T> : FluentValidator<T>
        where T : RegisterRequestDTO
    {
        public RegisterRequestDTOValidator() =>
            When(m => m.ExternalId != null, () => RuleFor(m => m.ExternalId).Cascade(CascadeMode.StopOnFirstFailure).NotNull().Must(ID.IsValid));
    }
}
