/*
 * Maps the withdraw request DTO into the core withdraw registration request after running its
 * validity check on itself. Its validator adds a required, withdraw-checked Data on top of the
 * inherited ExternalId rule.
 */
using FluentValidation;
using Newtonsoft.Json;
using WellaLio.Core.Data;
using WellaLio.Core.Validation.Helpers;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class RegisterWithdrawReceiptRequestDTO : RegisterReceiptRequestDTO<WithdrawReceiptDTO>
    {
        internal RegisterWithdrawReceiptRequest ToRequest()
        {
            Validator.EnsureValidity<RegisterWithdrawReceiptRequestDTOValidator, RegisterWithdrawReceiptRequestDTO>(this);
            var data = Data?.ToReceipt();
            // ExternalId may be null here, because the inherited rule checks ID.IsValid only for
            // non-null values; that null goes through the explicit ID conversion.
            return new RegisterWithdrawReceiptRequest((ID)ExternalId, data);
        }
    }

    public sealed class RegisterWithdrawReceiptRequestDTOValidator : RegisterReceiptRequestDTOValidator<RegisterWithdrawReceiptRequestDTO>
    {
        public static RegisterWithdrawReceiptRequestDTOValidator Instance { get; } = new RegisterWithdrawReceiptRequestDTOValidator();

        public RegisterWithdrawReceiptRequestDTOValidator()
        {
            RuleFor(m => m.Data).Cascade(CascadeMode.StopOnFirstFailure).NotNull().SetValidator(WithdrawReceiptDTOValidator.Instance);
        }
    }
}
