/*
 * Wraps a PDF document as a printable output with a suggested file name and a media type, and
 * writes it to a caller's stream. The first WriteToAsync saves the document into memory and keeps
 * those bytes, so each later write sends the same bytes without saving again. Changes made to the
 * document after that first write therefore never reach the output. Once disposed, every write
 * throws, and the document itself is disposed only if the constructor was told this instance owns
 * it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Messages;
using PdfSharpCore.Pdf;
using Conversions;
using App.Serialization;
using PrintDocument = Conversions.PrintDocument;

namespace App.Printing;

internal class PdfDocumentOutput : PrintDocument, IDisposable
{
    private bool disposed;
    private readonly bool disposeDocument;
    private readonly PdfDocument document;
    private byte[]? documentBytes;
    private readonly string? suggestedFileName;

    public PdfDocumentOutput(PdfDocument document, bool disposeDocument, string? suggestedBaseFileName)
    {
        this.document = document ?? throw new ArgumentNullException(Strings.CN());
        this.disposeDocument = disposeDocument;
        // A null or empty base name leaves the suggested name null; otherwise the fixed suffix is
        // appended once here.
        suggestedFileName = string.IsNullOrEmpty(suggestedBaseFileName) ? null : suggestedBaseFileName + Strings.Tm();
    }

    public string? SuggestedFileName => suggestedFileName;
    public string MediaType => Strings.Kr();

    public Task WriteToAsync(System.IO.Stream stream, CancellationToken cancellationToken)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(Strings.av());
        }

        ThrowIfDisposed();
        cancellationToken.ThrowIfCancellationRequested();
        // Only the first call pays for the save; this instance holds no lock, so two first calls
        // at once could both save.
        if (documentBytes == null)
        {
            using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
            {
                document.Save(memoryStream);
                documentBytes = memoryStream.ToArray();
            }
        }

        return stream.WriteAsync(documentBytes, 0, documentBytes.Length, cancellationToken);
    }

    private void ThrowIfDisposed()
    {
        if (disposed)
        {
            throw new ObjectDisposedException(Strings.TR());
        }
    }

    /// <summary>
    /// Repeated calls return early, so the document is disposed at most once, and only on the
    /// disposing path when ownership was passed in.
    /// </summary>
    protected virtual void Dispose4(bool disposing)
    {
        if (disposed)
        {
            return;
        }

        if (disposing && disposeDocument)
        {
            document.Dispose();
        }

        disposed = true;
    }

    public void Dispose()
    {
        Dispose4(true);
        GC.SuppressFinalize(this);
    }
}
