using WellaLio.Core.Printing;
using WellaLio.Core.Printing.Models;

namespace App.Printing;

/// <summary>An image stored in the printer's memory at the given address.</summary>
internal sealed record EscPosReceiptDocumentImage(int Address, LogoSize Size, TextAlignment Alignment) : IReceiptDocumentBlock;
