/*
 * PDF page orientation choices: Portrait or Landscape.
 */
namespace WellaLio.Configuration
{
    public enum PdfPageOrientation
    {
        Portrait,
        Landscape
    }
}
