/*
 * Shared base for receipt request DTOs: it holds the receipt type and the header and footer texts,
 * copies them from a domain ReceiptBase, and leaves the conversion back to subclasses through
 * ToReceiptBase. The generic validator gives every derived receipt validator the same rules for
 * register code, type and texts.
 */
using FluentValidation;
using Newtonsoft.Json;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public abstract class ReceiptBaseDTO : RegistrationRequestDataDTO
{
    [JsonProperty]
    public ReceiptType ReceiptType { get; set; }

    [JsonProperty]
    public string HeaderText { get; set; }

    [JsonProperty]
    public string FooterText { get; set; }

    internal abstract ReceiptBase ToReceiptBase();

    protected ReceiptBaseDTO()
    {
    }

    protected ReceiptBaseDTO(ReceiptBase receiptBase)
        : base(receiptBase)
    {
        ReceiptType = receiptBase.ReceiptType;
        HeaderText = receiptBase.HeaderText;
        FooterText = receiptBase.FooterText;
    }
}

public abstract class ReceiptBaseDTOValidator<T> : FluentValidator<T>
    where T : ReceiptBaseDTO
{
    protected ReceiptBaseDTOValidator()
    {
        // CascadeMode.Stop skips the pattern when the code is null, so only one error is reported;
        // a valid code has 16 or 17 digits.
        RuleFor(m => m.CashRegisterCode)
            .Cascade(CascadeMode.Stop)
            .NotNull()
            .Matches("^[0-9]{16,17}$");

        RuleFor(m => m.ReceiptType)
            .IsInEnum();

        // Header and footer texts are optional: a null text passes, and only supplied text goes
        // through ReceiptText.IsValid.
        RuleFor(m => m.HeaderText)
            .Must(ReceiptText.IsValid)
            .When(m => m.HeaderText is not null, ApplyConditionTo.AllValidators);

        RuleFor(m => m.FooterText)
            .Must(ReceiptText.IsValid)
            .When(m => m.FooterText is not null, ApplyConditionTo.AllValidators);
    }
}
