/*
 * Identifies a receipt by register code, year, month and number, with data-annotation limits for
 * model binding and conversion to and from the domain ReceiptId.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace WellaLio.API.DTOs;

public sealed class ReceiptIdDTO
{
    public ReceiptIdDTO()
    {
    }

    public ReceiptIdDTO(ReceiptId receiptId)
    {
        if (receiptId is null)
        {
            throw new ArgumentNullException(nameof(receiptId));
        }

        CashRegisterCode = receiptId.CashRegisterCode;
        Year = receiptId.Year;
        Month = receiptId.Month;
        ReceiptNumber = (uint)receiptId.Number;
    }

    /// <summary>
    /// Same 16-or-17-digit pattern that the receipt validators apply.
    /// </summary>
    [RegularExpression("^[0-9]{16,17}$")]
    public string CashRegisterCode { get; set; }

    [Range(2019, 9999)]
    public int Year { get; set; }

    [Range(1, 12)]
    public int Month { get; set; }

    /// <summary>
    /// This Range overload takes doubles, and the lower bound of 1 rules out receipt number zero.
    /// </summary>
    [Range(1d, uint.MaxValue)]
    public uint ReceiptNumber { get; set; }

    public ReceiptId ToReceiptId()
    {
        return new ReceiptId(
            cashRegisterCode: CashRegisterCode,
            year: Year,
            month: Month,
            number: ReceiptNumber);
    }
}
