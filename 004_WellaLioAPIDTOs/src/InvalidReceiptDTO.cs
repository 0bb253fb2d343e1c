/*
 * Carries an invalid receipt, with items, optional payments and a rounding amount, from JSON to
 * the InvalidReceipt model. ToReceipt validates the DTO, converts both lists and copies the
 * remaining fields. ToModel forwards to ToReceipt for callers that work through the base type.
 */
using FluentValidation;
using Newtonsoft.Json;
using WellaLio.API.Validators;
using WellaLio.Resources;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

/// <summary>
/// Neplatný bloček.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public sealed class InvalidReceiptDTO : ReceiptBaseDTO
{
    /// <summary>
    /// Položky.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    public List<ReceiptItemDTO> Items { get; set; }

    /// <summary>
    /// Platby.
    /// </summary>
    [JsonProperty]
    public List<ReceiptPaymentDTO> Payments { get; set; }

    /// <summary>
    /// Suma zaokrúhlenia.
    /// </summary>
    [JsonProperty]
    public decimal RoundingAmount { get; set; }

    /// <summary>
    /// Konvertuje aktuálnu hodnotu do modelového objektu.
    /// </summary>
    public InvalidReceipt ToReceipt()
    {
        Validator.EnsureValidity<InvalidReceiptDTOValidator, InvalidReceiptDTO>(this);

        // The null-conditional calls keep a missing list as null instead of converting it.
        var items = Items?.ToModels();
        var payments = Payments?.ToModels();

        var receipt = new InvalidReceipt(CashRegisterCode, items)
        {
            Payments = payments,
            HeaderText = HeaderText,
            FooterText = FooterText,
            RoundingAmount = RoundingAmount,
        };

        return receipt;
    }

    /// <summary>
    /// Lets callers holding a ReceiptBaseDTO get the model without knowing the concrete type.
    /// </summary>
    internal override ReceiptBase ToModel()
    {
        return ToReceipt();
    }
}
