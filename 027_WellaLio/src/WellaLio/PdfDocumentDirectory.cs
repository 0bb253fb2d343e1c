using Conversions;
using WellaLio.Configuration;

namespace WellaLio;

/// <summary>
/// The document store of the PDF and e-mail printers: the PDF printer's output directory (relative paths are
/// resolved under the application data directory). A document is written there under its file name, and documents
/// older than the configured retention are removed when a new one is stored.
/// </summary>
internal sealed class PdfDocumentDirectory : DocumentUploader
{
    private readonly string directory;
    private readonly double? retentionDays;

    public PdfDocumentDirectory(PdfPrinterConfiguration configuration)
    {
        directory = GarleLiaPath.ResolvePath(configuration.OutputDirectory);
        retentionDays = configuration.RetentionDays;
    }

    /// <summary>Documents are stored under the time they were printed, so no stored document is found by a receipt filter.</summary>
    public Task<FileStream?> OpenReadAsync(ReceiptFilter filter, CancellationToken cancellationToken = default) => Task.FromResult<FileStream?>(null);

    public Task DownloadAsync(Uri uri, CancellationToken cancellationToken)
    {
        File.Delete(uri.LocalPath);
        return Task.CompletedTask;
    }

    public async Task<Uri> UploadAsync(PrintDocument document, CancellationToken cancellationToken)
    {
        Directory.CreateDirectory(directory);

        if (retentionDays is double days)
        {
            foreach (string file in Directory.EnumerateFiles(directory).Where(f => File.GetLastWriteTime(f) < DateTime.Now.AddDays(-days)))
                File.Delete(file);
        }

        string path = Path.Combine(directory, document.GetFileName());
        await using (FileStream stream = File.Create(path))
            await document.WriteToAsync(stream, cancellationToken).ConfigureAwait(false);

        return new Uri(path);
    }
}
