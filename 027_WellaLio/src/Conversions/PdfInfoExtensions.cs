/*
 * Moves document metadata between PDF info dictionaries and document info objects. Writing sets
 * the title and stores each custom tag as a Unicode string. Reading collects only Unicode string
 * entries, with leading slashes removed.
 */
using App.Serialization;
using PdfSharpCore.Pdf;
using System.Text;
using CyroRex.PrintSpooler;

namespace Conversions;

internal static class PdfInfoExtensions
{
    public static void CopyFrom(this PdfDocumentInformation pdfInfo, IDocumentInfo info)
    {
        if (pdfInfo == null)
        {
            throw new ArgumentNullException(nameof(pdfInfo));
        }

        if (info == null)
        {
            throw new ArgumentNullException(nameof(info));
        }

        pdfInfo.Title = info.Title;

        var customDict = info.Custom;
        var elements = pdfInfo.Elements;
        foreach (var tag in customDict)
        {
            // PDF dictionary keys are names starting with '/', so tag "Author" becomes "/Author".
            string key = "/" + tag.Key;
            var pdfItem = new PdfString(tag.Value, PdfStringEncoding.Unicode);
            elements.SetValue(key, pdfItem);
        }
    }

    public static DocumentInfo ToInfo(this PdfDocument pdfInfo)
    {
        if (pdfInfo == null)
        {
            throw new ArgumentNullException(nameof(pdfInfo));
        }

        var elements = pdfInfo.Info.Elements;
        var dict = new Dictionary<string, string>();
        foreach (var el in elements)
        {
            // Entries that are not strings, or not Unicode-encoded, are skipped.
            if (el.Value is not PdfString pdfString || pdfString.Encoding != PdfStringEncoding.Unicode)
            {
                continue;
            }

            // TrimStart removes every leading slash, so "/Title" and "//Title" both give "Title",
            // and Add then throws on the duplicate.
            string key = el.Key.TrimStart('/');
            string value = pdfString.Value;
            dict.Add(key, value);
        }

        return DocumentInfo.Create(dict);
    }
}
