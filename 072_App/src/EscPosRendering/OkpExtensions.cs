/*
 * Gives a printable string for an OKP value: its ToString text with one StringTable string
 * replaced by another. A null OKP throws ArgumentNullException.
 */
using WellaLio.Core.Data;
using PdfSharpCore.Drawing;

namespace EscPosRendering
{
    using App.Resources;

    internal static class OkpExtensions
    {
        public static string ToDisplayString(this OKP okp)
        {
            if (okp == (OKP) null)
                throw new System.ArgumentNullException(StringTable.GetString48());

            return okp.ToString().Replace(StringTable.GetString71(), StringTable.GetString34());
        }
    }
}
