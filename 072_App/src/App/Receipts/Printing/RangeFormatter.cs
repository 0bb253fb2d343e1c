/*
 * Formats a Range of comparable values into one text, using caller-supplied labels, separator and
 * value formatter.
 */
using System;
using WellaLio.Core.Data.Queries;
using WellaLio;

namespace App.Receipts.Printing
{
  internal class RangeFormatter
  {
    public static string FormatRange<TComparable>(Range<TComparable> range, Func<TComparable, string> formatter, string fromLabel, string toLabel, string separator)
            where TComparable : struct, IComparable
    {
      if (formatter == null)
      {
        throw new ArgumentNullException(nameof(formatter));
      }

      if (fromLabel == null)
      {
        throw new ArgumentNullException(nameof(fromLabel));
      }

      if (toLabel == null)
      {
        throw new ArgumentNullException(nameof(toLabel));
      }

      if (separator == null)
      {
        throw new ArgumentNullException(nameof(separator));
      }

      string result = string.Empty;

      // A null or unspecified range gives an empty string.
      if (range?.IsSpecified() == true)
      {
        // A degenerate range prints only the From value, without labels.
        if (range.IsDegenerate())
        {
          result = formatter(range.From.Value);
        }
        else
        {
          bool hasFrom = range.From.HasValue;
          bool hasTo = range.To.HasValue;

          // Either end may be missing. With labels "from" and "to", separator " - " and values 1
          // and 5, the result is "from 1 - to 5"; with only From it is "from 1", and with only To
          // it is "to 5".
          if (hasFrom)
          {
            result = fromLabel + " " + formatter(range.From.Value);
          }

          if (hasTo)
          {
            if (hasFrom)
            {
              result += separator;
            }

            result += toLabel + " " + formatter(range.To.Value);
          }
        }
      }

      return result;
    }
  }
}
