/*
 * Expands tokens written as "i" plus optional digits into the context's number, zero-padded to
 * that many digits. CanInterpolate and Interpolate test the same pattern, so a caller checks a
 * token first and then interpolates it.
 */
using System;
using System.Text.RegularExpressions;
using CyroRex.mPOS.Core.Interfaces;

namespace CyroRex.mPOS.Core.Services
{
    internal sealed class NumberInterpolationProvider : IInterpolationProvider
    {
        public static NumberInterpolationProvider Instance { get; } = new NumberInterpolationProvider();

        const string numberFormat = @"^i([0-9]*)$";

        public bool CanInterpolate(string token, StockTransferFormattedNumberProviderContext context)
        {
            return Regex.IsMatch(token, numberFormat);
        }

        public string Interpolate(string token, StockTransferFormattedNumberProviderContext context)
        {

            Match match = Regex.Match(token, numberFormat);
            if (match.Success)
            {
                string numberLength = match.Groups[1].Value;

                // Group 1 holds the digits: "i5" with number 42 gives format "D5" and "00042",
                // while a bare "i" gives "D" with no padding.
                return context.Number.ToString("D" + numberLength);
            }

            // Reached only for tokens that CanInterpolate would reject.
            throw new ArgumentException("Unknown token '"+token+"' provided.");
        }
    }
}
