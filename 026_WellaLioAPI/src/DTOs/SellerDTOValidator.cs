/*
 * Checks a seller Id against the DIC or ICDPH format selected by Type. Any other Type has no rule
 * and passes.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

public sealed class SellerDTOValidator : FluentValidator<SellerDTO>
{
    public static SellerDTOValidator Instance { get; } = new SellerDTOValidator();

    public SellerDTOValidator()
    {
        RuleFor(m => m.Id).Must(DIC.IsValid).When(m => m.Type == SellerIdType.DIC);
        RuleFor(m => m.Id).Must(ICDPH.IsValid).When(m => m.Type == SellerIdType.ICDPH);
    }
}
