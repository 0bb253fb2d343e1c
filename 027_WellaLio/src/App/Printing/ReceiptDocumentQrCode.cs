using Keys;
using WellaLio.Core.Printing;

namespace App.Printing;

/// <summary>A QR code of the given content.</summary>
internal sealed record ReceiptDocumentQrCode(NonEmptyString Content, TextAlignment Alignment) : IReceiptDocumentBlock;
