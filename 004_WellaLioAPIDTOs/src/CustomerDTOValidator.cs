using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

/// <summary>
/// Validátor dát <see cref="CustomerDTO"/>.
/// </summary>
public sealed class CustomerDTOValidator : FluentValidator<CustomerDTO>
{
    /// <summary>
    /// Inštancia validátora.
    /// </summary>
    public static CustomerDTOValidator Instance { get; } = new CustomerDTOValidator();

    /// <summary>
    /// Vytvára novú inštanciu triedy <see cref="CustomerDTOValidator"/>.
    /// </summary>
    public CustomerDTOValidator()
    {
        // Each type has its own format check, chosen by Type; a type with no matching rule here
        // gets only the general check.
        RuleFor(m => m.Id)
            .Must(DIC.IsValid)
            .When(m => m.Type == CustomerIdType.DIC);
        RuleFor(m => m.Id)
            .Must(ICDPH.IsValid)
            .When(m => m.Type == CustomerIdType.ICDPH);
        RuleFor(m => m.Id)
            .Must(ICO.IsValid)
            .When(m => m.Type == CustomerIdType.ICO);
        // This check runs for every type, so an Id must pass both its type-specific rule and
        // CustomerId.IsValid.
        RuleFor(m => m.Id)
            .Must(CustomerId.IsValid);
    }
}
