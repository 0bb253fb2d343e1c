using WellaLio;
using WellaLio.Core.Printing.Models;

namespace App.Serialization;

/// <summary>
/// Barcode settings for the printer; content is never blank and the height is never zero.
/// </summary>
internal sealed record Barcode2
{
    public const int DefaultHeightInDots = 60;

    private const int _dotsPerInchFor203DpiPrinter = 203;

    private const int _pointsPerInchPdf = 72;

    /// <summary>Constructor with the required configuration.</summary>
    /// <param name="content">The barcode content. Mustn't be <c>null</c>, empty or white-space.</param>
    /// <param name="type">Barcode type.</param>
    /// <param name="hriPosition">A <see cref="T:WellaLio.BarcodeHriPosition" /> value. If default than <see cref="F:WellaLio.BarcodeHriPosition.None" />.</param>
    /// <param name="height">The height of the barcode in dots. If default then <see cref="F:App.Serialization.Barcode2.DefaultHeightInDots" />.</param>
    /// <param name="elementWidth">A <see cref="T:WellaLio.BarcodeElementWidth" /> value. If default then <see cref="F:WellaLio.BarcodeElementWidth.Semithin" />.</param>
    public Barcode2(
        string content,
        BarcodeType type,
        BarcodeHriPosition hriPosition = BarcodeHriPosition.None,
        int? height = default,
        BarcodeElementWidth elementWidth = BarcodeElementWidth.Semithin)
    {
        if (string.IsNullOrWhiteSpace(content))
        {
            // Blank or white-space content is rejected like null, since an empty barcode cannot be
            // printed.
            throw new ArgumentNullException(nameof(content));
        }

        // Only zero is rejected; a negative height is stored as given.
        if (height is 0)
        {
            throw new ArgumentOutOfRangeException(nameof(height), "Mustn't be zero.");
        }

        this.Content = content;
        this.Type = type;
        this.HriPosition = hriPosition;
        this.HeightInDots = height ?? DefaultHeightInDots;
        this.ElementWidth = elementWidth;
    }

    /// <summary>
    /// Barcode content. Never <c>null</c>, empty or white-space.
    /// </summary>
    public string Content { get; }

    public BarcodeType Type { get; }

    public BarcodeHriPosition HriPosition { get; }

    public BarcodeElementWidth ElementWidth { get; }

    public int HeightInDots { get; }

    /// <summary>
    /// Converts dots to inches assuming a 203 dpi printer, e.g. the default 60 dots is about 0.296
    /// inch.
    /// </summary>
    public double HeightInInch => this.HeightInDots / (double)_dotsPerInchFor203DpiPrinter;

    /// <summary>
    /// At 72 points per inch the default 60 dots becomes about 21.3 PDF points.
    /// </summary>
    public double HeightInPdfPoints => this.HeightInInch * _pointsPerInchPdf;
}
