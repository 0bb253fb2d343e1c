/*
 * Carries an invoice paragon receipt, which links a cash register entry to an invoice by its
 * number, its issue date and the paragon's sequence number. It also holds an amount, optional
 * rounding, payments and a customer. ToReceipt validates the DTO, converts the payments and the
 * customer when they are present, and builds the InvoiceParagonReceipt. ToModel forwards to
 * ToReceipt.
 */
using Newtonsoft.Json;
using WellaLio.API.Validators;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

/// <summary>
/// Faktúrový paragon.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public sealed class InvoiceParagonReceiptDTO : ReceiptBaseDTO
{
    /// <summary>
    /// Dátum vystavenia.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    public DateTimeOffset IssueDate { get; set; }

    /// <summary>
    /// Číslo faktúry.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    public string InvoiceNumber { get; set; }

    /// <summary>
    /// Poradové číslo paragónu na faktúre.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    public uint ParagonNumber { get; set; }

    /// <summary>
    /// Čiastka.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    public decimal Amount { get; set; }

    /// <summary>
    /// Suma zaokrúhlenia.
    /// </summary>
    [JsonProperty]
    public decimal RoundingAmount { get; set; }

    /// <summary>
    /// Platby.
    /// </summary>
    [JsonProperty]
    public List<ReceiptPaymentDTO> Payments { get; set; }

    /// <summary>
    /// Zákazník.
    /// </summary>
    [JsonProperty]
    [Obsolete("V zmysle rozhodnutia Ústavného súdu SR č. 492/2021 Z. z., Nález Ústavného súdu Slovenskej republiky č. k. PL. ÚS 25/2019-117 z 10. novembra 2021 bola zrušená existencia unikátneho identifikátora kupujúceho.")]
    public CustomerDTO Customer { get; set; }

    /// <summary>
    /// Konvertuje aktuálnu hodnotu do modelového objektu.
    /// </summary>
    public InvoiceParagonReceipt ToReceipt()
    {
        // Checks this DTO with its validator before any model object is created.
        Validator.EnsureValidity<InvoiceParagonReceiptDTOValidator, InvoiceParagonReceiptDTO>(this);
        var payments = Payments?.ToModels();

        // Required values go through the constructor. The optional customer and payments stay null
        // when absent, because they are converted with null-conditional calls.
        var receipt = new InvoiceParagonReceipt(CashRegisterCode, IssueDate, InvoiceNumber, ParagonNumber, Amount)
        {
            Customer = Customer?.ToModel(),
            Payments = payments,
            HeaderText = HeaderText,
            FooterText = FooterText,
            RoundingAmount = RoundingAmount,
        };

        return receipt;
    }

    /// <summary>
    /// Entry point for the base type; it returns the same result as ToReceipt.
    /// </summary>
    internal override ReceiptBase ToModel()
    {
        return ToReceipt();
    }
}
