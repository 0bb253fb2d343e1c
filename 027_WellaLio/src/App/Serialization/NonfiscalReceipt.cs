using WellaLio;
using WellaLio.Core.Data;

namespace App.Serialization;

/// <summary>Nonfiscal receipt.</summary>
/// <param name="Text">Multi-line formatted text with specific special characters to denote commands like QR code, page break, centered, etc.</param>
/// <param name="ContentFlags">Describes known content of the receipt</param>
/// <param name="Identity">Receipt Identity. Could be undefined - <c>null</c>.</param>
internal record NonfiscalReceipt(
    ReceiptText Text,
    NonfiscalReceiptContentFlags ContentFlags,
    Identity? Identity = default)
{
}
