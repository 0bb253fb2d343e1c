/*
 * Shared base for typed location validators. The register code must be non-null and 16 or 17
 * digits, and Cascade Stop keeps Matches from running on null.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

public abstract class CashRegisterLocationDTOValidator<T> : FluentValidator<T> where T : CashRegisterLocationDTO
{
    protected CashRegisterLocationDTOValidator()
    {
        RuleFor(m => m.CashRegisterCode)
            .Cascade(CascadeMode.Stop)
            .NotNull()
            .Matches("^[0-9]{16,17}$");
    }
}
