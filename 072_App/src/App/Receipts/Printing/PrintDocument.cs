using System.IO;

namespace App.Receipts.Printing;

/// <summary>
/// A rendered print document: the printer writes it once to the stream it sends or stores.
/// </summary>
internal interface PrintDocument
{
    void Write(Stream outputStream);
}
