/*
 * Turns a conversion PrintDocument into a PrintRecord. It writes the document into an in-memory
 * buffer and pairs the bytes with a caller-supplied timestamp and the document's media type.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using WellaLio;
using Conversions;
using App.Serialization;
using PrintDocument = Conversions.PrintDocument;

namespace App.Device;

internal static class PrintRecordExtensions
{
    /// <summary>
    /// The timestamp comes from the caller, so the caller decides the record's creation time.
    /// </summary>
    public static async Task<PrintRecord> ToPrintRecordAsync(this PrintDocument doc, DateTimeOffset dateTimeOffset, CancellationToken cancellationToken)
    {
        if (doc == null)
            throw new ArgumentNullException(nameof(doc));

        using (var stream = new MemoryStream())
        {
            await doc.WriteToAsync(stream, cancellationToken)
                     .ConfigureAwait(false);

            // ToArray copies the whole buffer regardless of the stream position left by WriteToAsync.
            return new PrintRecord(
                createDate: dateTimeOffset,
                content: stream.ToArray(),
                mediaType: doc.MediaType
            );
        }
    }
}
