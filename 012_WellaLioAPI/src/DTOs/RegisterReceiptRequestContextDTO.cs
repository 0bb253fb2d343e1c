/*
 * Base registration context holding optional print settings and a required, untyped request that
 * generic subclasses reinterpret. Its validator applies the print and generic request validators,
 * with no null check on Request.
 */
using FluentValidation;
using Newtonsoft.Json;
using WellaLio.Core.Data.Validation;

namespace WellaLio.API.DTOs
{
    public class RegisterReceiptRequestContextDTO
    {
        [JsonProperty]
        public RegisterReceiptPrintContextDTO Print { get; set; }

        [JsonProperty(Required = Required.Always)]
        public RegisterReceiptRequestDTO Request { get; set; }
    }

    public sealed class RegisterReceiptRequestContextDTOValidator : FluentValidator<RegisterReceiptRequestContextDTO>
    {
        public RegisterReceiptRequestContextDTOValidator()
        {
            RuleFor(m => m.Print).SetValidator(RegisterReceiptPrintContextDTOValidator.Instance);
            RuleFor(m => m.Request).SetValidator(RegisterRequestDTOValidator.Instance);
        }
    }
}
