/*
 * Turns PDF printer settings into the PdfSharpCore page size and orientation applied to every page
 * of a PDF print job. Create maps each recognised setting value to its library counterpart and
 * rejects null settings with ArgumentNullException.
 */
using PdfSharpCore;
using WellaLio.Infrastructure.Printing.Configuration;

namespace App.Receipts.Printing
{
  internal sealed class PdfPageLayout
  {
    private readonly PageSize pageSize;
    private readonly PageOrientation pageOrientation;

    public PdfPageLayout(PageSize pageSize, PageOrientation pageOrientation)
    {
      this.pageSize = pageSize;
      this.pageOrientation = pageOrientation;
    }

    public PageSize PageSize => pageSize;
    public PageOrientation Orientation => pageOrientation;

    public static PdfPageLayout Create(PdfPrinterSettings settings)
    {
      if (settings == null)
      {
        throw new System.ArgumentNullException(nameof(settings));
      }

      // These defaults are what the switch arms below fall back to, so a PdfPageSize other than A4
      // or A5 yields A5, and an orientation that is neither portrait nor landscape yields
      // portrait.
      var pageSize = PageSize.A5;
      var orientation = PageOrientation.Portrait;

      if (settings != null)
      {
        pageSize = settings.PageSize switch
        {
          PdfPageSize.A4 => PageSize.A4,
          PdfPageSize.A5 => PageSize.A5,
          _ => PageSize.A5,
        };

        orientation = settings.PageOrientation switch
        {
          PdfPageOrientation.Portrait => PageOrientation.Portrait,
          PdfPageOrientation.Landscape => PageOrientation.Landscape,
          _ => PageOrientation.Portrait
        };
      }

      return new PdfPageLayout(pageSize, orientation);
    }
  }
}
