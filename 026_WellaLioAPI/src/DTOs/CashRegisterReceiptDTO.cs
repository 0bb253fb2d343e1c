/*
 * Carries a cash register receipt between JSON and the model. The model constructor maps a
 * receipt's items and payments into DTO lists; ToReceipt goes the other way, validating first and
 * then building a CashRegisterReceipt from items, payments, header and footer texts and rounding
 * amount. ToReceiptBase lets callers holding the base type reach the same conversion.
 */
using Newtonsoft.Json;
using WellaLio.Validation;
using System.Collections.Generic;
using System.Linq;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public sealed class CashRegisterReceiptDTO : ReceiptBaseDTO
{
    /// <summary>
    /// The parameterless path sets ReceiptType itself.
    /// </summary>
    public CashRegisterReceiptDTO()
    {
        ReceiptType = ReceiptType.CashRegister;
    }

    public CashRegisterReceiptDTO(CashRegisterReceipt receipt) : base(receipt)
    {
        Items = receipt.Items
            .Select(item => new ReceiptItemDTO(item))
            .ToList();

        // Payments may be null on the model; the null-conditional keeps Payments null rather than
        // producing an empty list.
        Payments = receipt.Payments?
            .Select(payment => new ReceiptPaymentDTO(payment))
            .ToList();

        RoundingAmount = receipt.RoundingAmount;
    }


    [JsonProperty(Required = Required.Always)]
    public List<ReceiptItemDTO> Items { get; set; }

    [JsonProperty(Required = Required.Default)]
    public List<ReceiptPaymentDTO> Payments { get; set; }

    [JsonProperty(Required = Required.Default)]
    public decimal RoundingAmount { get; set; }

    public CashRegisterReceipt ToReceipt()
    {
        // Validates with CashRegisterReceiptDTOValidator before any conversion step runs.
        Validator.EnsureValidity<CashRegisterReceiptDTOValidator, CashRegisterReceiptDTO>(this);

        ReceiptItems items = Items?.ToModels();
        ReceiptPayments payments = Payments?.ToModels();

        var receipt = new CashRegisterReceipt(CashRegisterCode, items)
        {
            Payments = payments,
            HeaderText = HeaderText,
            FooterText = FooterText,
            RoundingAmount = RoundingAmount
        };

        return receipt;
    }

    internal override ReceiptBase ToReceiptBase()
    {
        return ToReceipt();
    }
}
