/*
 * Gives the display form of an OKP: its ToString() with every occurrence of the string from
 * StringTable.GetString45() removed.
 */
using System;
using App.Text;
using WellaLio.Core.Data;

namespace App.Receipts.Printing
{
  internal static class OkpExtensions
  {
    public static string ToDisplayString(this OKP okp)
    {
      if (okp == null)
      {
        throw new ArgumentNullException(nameof(okp));
      }

      return okp.ToString().Replace(StringTable.GetString45(), string.Empty);
    }
  }
}
