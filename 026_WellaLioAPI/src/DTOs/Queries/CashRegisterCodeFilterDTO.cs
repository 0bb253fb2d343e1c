/*
 * Validates a query that must carry a cash register code. The rule rejects null first, and because
 * of Cascade(Stop), ORPCode.IsValid is only called on a non-null string.
 */
using FluentValidation;

namespace WellaLio.API.DTOs.Queries
{
    public sealed class CashRegisterCodeFilterDTO
    {
        public string CashRegisterCode { get; set; } = string.Empty;
    }

    public sealed class CashRegisterCodeFilterDTOValidator : AbstractValidator<CashRegisterCodeFilterDTO>
    {
        public CashRegisterCodeFilterDTOValidator()
        {
            RuleFor(x => x.CashRegisterCode)
                .Cascade(CascadeMode.Stop)
                .NotNull()
                .Must(ORPCode.IsValid);
        }
    }
}
