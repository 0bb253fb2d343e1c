using FluentValidation;

namespace WellaLio.API.DTOs.Queries
{
    public sealed class OptionalCashRegisterCodeFilterDTO
    {
        public string? CashRegisterCode { get; set; }
    }

    /// <summary>
    /// This validates OptionalCashRegisterCodeFilterDTO; the code is checked only when it is
    /// given.
    /// </summary>
    public sealed class OptionalCashRegisterCodeFilterDTOValidator : AbstractValidator<OptionalCashRegisterCodeFilterDTO>
    {
        public OptionalCashRegisterCodeFilterDTOValidator()
        {
            RuleFor(x => x.CashRegisterCode)
                .Cascade(CascadeMode.Stop)
                .Must(ORPCode.IsValid)
                .When(x => x.CashRegisterCode != null);
        }
    }
}
