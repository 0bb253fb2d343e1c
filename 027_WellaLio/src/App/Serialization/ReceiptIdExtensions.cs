/*
 * Formats a receipt id with the invariant culture as code, year and month, then an eight-digit
 * serial.
 */
using System.Globalization;

using WellaLio;

namespace App.Serialization;

internal static class ReceiptIdExtensions
{
    /// <summary>
    /// For example, month 3 renders as 03 and number 15 as 00000015.
    /// </summary>
    public static string FormatReceiptId(this ReceiptId receiptId) =>
        string.Format(
            CultureInfo.InvariantCulture,
            "{0}/{1:00}{2:00}/{3:00000000}",
            receiptId.CashRegisterCode,
            receiptId.Year,
            receiptId.Month,
            receiptId.Number);
}
