using System.Collections.Generic;
using WellaLio.API.Validators;
using WellaLio.Validation;
using Newtonsoft.Json;
using WellaLio.StatusCodes;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
public sealed class ParagonReceiptDTO : ReceiptBaseDTO
{
    [JsonProperty(Required = Required.Always)]
    public DateTimeOffset IssueDate { get; set; }

    [JsonProperty(Required = Required.Always)]
    public uint ParagonNumber { get; set; }

    [JsonProperty]
    [Obsolete("V zmysle rozhodnutia Ústavného súdu SR č. 492/2021 Z. z., Nález Ústavného súdu Slovenskej republiky č. k. PL. ÚS 25/2019-117 z 10. novembra 2021 bola zrušená existencia unikátneho identifikátora kupujúceho.")]
    public CustomerDTO Customer { get; set; }

    [JsonProperty(Required = Required.Always)]
    public List<ReceiptItemDTO> Items { get; set; }

    /// <summary>
    /// Платежи
    /// </summary>
    [JsonProperty]
    public List<ReceiptPaymentDTO> Payments { get; set; }

    [JsonProperty]
    public decimal RoundingAmount { get; set; }

    /// <summary>
    /// Creates an instance of <see cref="ParagonReceipt"/> from the current instance of 
    /// the <see cref="ParagonReceiptDTO"/> class.
    /// </summary>
    /// <returns>An object of type <see cref="ParagonReceipt"/> that encapsulates all receipt data.</returns>
    /// <exception cref="ValidationException">If the <see cref="ParagonReceiptDTO"/> is not valid.</exception>
    public ParagonReceipt ToReceipt()
    {
        // Validation throws before any conversion, so items and payments reach the model only
        // after passing the rules.
        Validator.EnsureValidity<ParagonReceiptDTOValidator, ParagonReceiptDTO>(this);

        // Items is marked required in JSON, yet the null check still keeps a DTO built in code
        // from throwing here.
        var items = Items?.ToModels();
        // A missing payment list stays null instead of becoming empty.
        var payments = Payments?.ToModels();

        // Issue date, paragon number and items go through the constructor; the other fields are
        // optional and set afterwards.
        var receipt = new ParagonReceipt(CashRegisterCode, IssueDate, ParagonNumber, items)
        {
            Customer = Customer?.ToModel(),
            Payments = payments,
            HeaderText = HeaderText,
            FooterText = FooterText,
            RoundingAmount = RoundingAmount
        };

        return receipt;
    }

    /// <summary>
    /// Lets a ParagonReceiptDTO be converted through the base type; it runs the same validation as
    /// ToReceipt.
    /// </summary>
    internal override ReceiptBase ToModel()
    {
        return ToReceipt();
    }
}
