using FluentValidation;

namespace WellaLio.API.DTOs.Queries
{
    public sealed class OptionalCashRegisterCodeFilterDTO
    {
        public string? CashRegisterCode { get; set; }
    }

    /// <summary>
    /// This validates CashRegisterCodeFilterDTO and makes the code mandatory, despite the class
    /// name.
    /// </summary>
    public sealed class OptionalCashRegisterCodeFilterDTOValidator : AbstractValidator<CashRegisterCodeFilterDTO>
    {
        public OptionalCashRegisterCodeFilterDTOValidator()
        {
            RuleFor(x => x.CashRegisterCode)
                .Cascade(CascadeMode.Stop)
                .NotNull()
                .Must(ORPCode.IsValid);
        }
    }
}
