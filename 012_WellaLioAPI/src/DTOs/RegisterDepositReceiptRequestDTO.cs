/*
 * Maps the deposit request DTO into the core deposit registration request after running its
 * validity check on itself. Its validator adds a required, deposit-checked Data on top of the
 * inherited ExternalId rule.
 */
using FluentValidation;
using Newtonsoft.Json;
using WellaLio.Core.Data;
using WellaLio.Core.Validation.Helpers;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class RegisterDepositReceiptRequestDTO : RegisterReceiptRequestDTO<DepositReceiptDTO>
    {
        internal RegisterDepositReceiptRequest ToRequest()
        {
            Validator.EnsureValidity<RegisterDepositReceiptRequestDTOValidator, RegisterDepositReceiptRequestDTO>(this);
            var data = Data?.ToReceipt();
            // ExternalId may be null here, because the inherited rule checks ID.IsValid only for
            // non-null values; that null goes through the explicit ID conversion.
            return new RegisterDepositReceiptRequest((ID)ExternalId, data);
        }
    }

    public sealed class RegisterDepositReceiptRequestDTOValidator : RegisterReceiptRequestDTOValidator<RegisterDepositReceiptRequestDTO>
    {
        public static RegisterDepositReceiptRequestDTOValidator Instance { get; } = new RegisterDepositReceiptRequestDTOValidator();

        public RegisterDepositReceiptRequestDTOValidator()
        {
            RuleFor(m => m.Data).Cascade(CascadeMode.StopOnFirstFailure).NotNull().SetValidator(DepositReceiptDTOValidator.Instance);
        }
    }
}
