using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Conversions;

/// <summary>
/// The store that printed documents are uploaded to: uploads a document and tells its address,
/// removes a document by its address, and opens a stored receipt for reading.
/// </summary>
internal interface DocumentUploader
{
    Task<FileStream?> OpenReadAsync(ReceiptFilter filter, CancellationToken cancellationToken = default);

    /// <summary>Removes the document at <paramref name="uri"/>; a document that is not there is no error.</summary>
    Task DownloadAsync(Uri uri, CancellationToken cancellationToken);

    Task<Uri> UploadAsync(PrintDocument document, CancellationToken cancellationToken);
}
