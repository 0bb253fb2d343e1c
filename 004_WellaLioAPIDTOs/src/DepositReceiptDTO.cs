/*
 * Carries a deposit receipt (a cash register code with one amount, plus header and footer text)
 * between JSON and the DepositReceipt model, and validates it before converting.
 */
using FluentValidation;
using Newtonsoft.Json;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

/// <summary>
/// Bloček vkladu.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public sealed class DepositReceiptDTO : ReceiptBaseDTO
{
    /// <summary>
    /// The parameterless constructor marks the DTO as a deposit receipt.
    /// </summary>
    public DepositReceiptDTO()
    {
        ReceiptType = ReceiptType.Deposit;
    }

    public DepositReceiptDTO(DepositReceipt receipt) : base(receipt)
    {
        Amount = receipt.Amount;
    }

    /// <summary>
    /// Čiastka vkladu.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    public decimal Amount { get; set; }

    /// <summary>
    /// Konvertuje aktuálnu hodnotu do modelového objektu.
    /// </summary>
    public DepositReceipt ToReceipt()
    {
        // Checks this DTO with its validator before any model object is built.
        Validator.EnsureValidity<DepositReceiptDTOValidator, DepositReceiptDTO>(this);

        return new DepositReceipt(CashRegisterCode, Amount)
        {
            HeaderText = HeaderText,
            FooterText = FooterText
        };
    }

    internal override ReceiptBase ToReceiptBase()
    {
        return ToReceipt();
    }
}
