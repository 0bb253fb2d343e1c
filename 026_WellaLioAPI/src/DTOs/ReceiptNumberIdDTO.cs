/*
 * Holds a receipt number's year, month and sequence number, copied from a ReceiptNumberId; the
 * empty constructor serves deserialization.
 */
namespace WellaLio.API.DTOs;

public sealed class ReceiptNumberIdDTO
{
    public ReceiptNumberIdDTO()
    {
    }

    public ReceiptNumberIdDTO(ReceiptNumberId receiptNumberId)
    {
        Year = receiptNumberId.Year;
        Month = receiptNumberId.Month;
        ReceiptNumber = receiptNumberId.Number;
    }

    public int Year { get; set; }

    public int Month { get; set; }

    public uint ReceiptNumber { get; set; }
}
