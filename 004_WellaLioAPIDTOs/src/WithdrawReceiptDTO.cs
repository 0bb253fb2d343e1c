/*
 * Turns a JSON withdrawal request into a WithdrawReceipt: validation runs first, then code and
 * amount are converted to model types and header and footer texts copied.
 */
using Newtonsoft.Json;
using WellaLio.API.Models;
using WellaLio.Validation;
using WellaLio.XmlSerialization;

namespace WellaLio.API.DTOs
{
  [JsonObject(MemberSerialization.OptIn)]
  public sealed class WithdrawReceiptDTO : ReceiptBaseDTO
  {
    [JsonProperty(Required = Required.Always)]
    public decimal Amount { get; set; }

    public WithdrawReceipt ToReceipt()
    {
      Validator.EnsureValidity<WithdrawReceiptDTOValidator, WithdrawReceiptDTO>(this);
      var result = new WithdrawReceipt((ORPCode)this.CashRegisterCode, (Amount)this.Amount);
      result.HeaderText = (ReceiptText)this.HeaderText;
      result.FooterText = (ReceiptText)this.FooterText;
      return result;
    }

    /// <summary>
    /// Lets code holding the base type get the model without knowing the receipt kind.
    /// </summary>
    internal override ReceiptBase ToModel() => ToReceipt();
  }

  public sealed class WithdrawReceiptDTOValidator : ReceiptBaseDTOValidator<WithdrawReceiptDTO>
  {
    public static WithdrawReceiptDTOValidator Instance { get; } = new WithdrawReceiptDTOValidator();

    public WithdrawReceiptDTOValidator()
    {
      // Adds an amount check to the inherited base rules.
      this.RuleFor(m => m.Amount)
        .Must(Amount.IsValid);
    }
  }
}
