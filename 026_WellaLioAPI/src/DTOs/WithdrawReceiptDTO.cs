/*
 * Represents a withdraw receipt for JSON on top of ReceiptBaseDTO, adding a required Amount, and
 * converts it into a WithdrawReceipt after validation. Its validator extends the shared receipt
 * rules with an Amount check.
 */
using FluentValidation;

using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class WithdrawReceiptDTO : ReceiptBaseDTO
    {
        public WithdrawReceiptDTO()
        {
            // The parameterless constructor fixes ReceiptType to Withdraw.
            ReceiptType = ReceiptType.Withdraw;
        }

        public WithdrawReceiptDTO(WithdrawReceipt receipt) : base(receipt)
        {
            Amount = receipt.Amount;
        }

        /// <summary>
        /// Human readable amount
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public decimal Amount { get; set; }

        public WithdrawReceipt ToReceipt()
        {
            // Validation runs before the casts below, so they act on a DTO that has been checked.
            Validator.EnsureValidity<WithdrawReceiptDTOValidator, WithdrawReceiptDTO>(this);

            // The ! operators only silence nullable warnings and add no runtime null check.
            var receipt = new WithdrawReceipt((ORPCode)CashRegisterCode!, (Amount)Amount)
            {
                HeaderText = (ReceiptText)HeaderText!,
                FooterText = (ReceiptText)FooterText!
            };

            return receipt;
        }

        internal override ReceiptBase ToReceiptBase()
        {
            // Lets code holding the base type reach ToReceipt and its validation.
            return ToReceipt();
        }
    }

    public sealed class WithdrawReceiptDTOValidator : ReceiptBaseDTOValidator<WithdrawReceiptDTO>
    {
        public WithdrawReceiptDTOValidator()
        {
            RuleFor(m => m.Amount)
                .Must(Amount.IsValid);
        }

        public static WithdrawReceiptDTOValidator Instance { get; } = new WithdrawReceiptDTOValidator();
    }
}
