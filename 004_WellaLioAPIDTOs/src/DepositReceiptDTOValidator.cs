using FluentValidation;

namespace WellaLio.API.DTOs;

/// <summary>
/// Validátor dát <see cref="DepositReceiptDTO"/>.
/// </summary>
public sealed class DepositReceiptDTOValidator : ReceiptBaseDTOValidator<DepositReceiptDTO>
{
    /// <summary>
    /// Inštancia validátora.
    /// </summary>
    public static DepositReceiptDTOValidator Instance { get; } = new DepositReceiptDTOValidator();

    /// <summary>
    /// Vytvára novú inštanciu triedy <see cref="DepositReceiptDTOValidator"/>.
    /// </summary>
    public DepositReceiptDTOValidator()
    {
        // Only the amount gets a rule of its own here; the shared receipt fields are checked by
        // the base validator.
        RuleFor(m => m.Amount)
            .Must(Amount.IsValid);
    }
}
