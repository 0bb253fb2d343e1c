/*
 * Interpolates tokens in formatted stock transfer numbers. NumberInterpolationProvider handles
 * tokens made of "i" and optional digits, rendering the context's Number padded with zeros to that
 * width. DelegateInterpolationProvider wraps caller-supplied functions, and its Create factory
 * matches one exact token. Callers pair CanInterpolate with Interpolate: call the first, then the
 * second only when it returns true.
 */
using CyroRex.Portos.Core.Interfaces;
using System;
using System.Text.RegularExpressions;

namespace CyroRex.Portos.Core.Services
{
    internal sealed class NumberInterpolationProvider : IInterpolationProvider
    {
        /// <summary>
        /// The whole token must be "i" followed by zero or more digits; the digits are captured as
        /// the width.
        /// </summary>
        private const string numberFormat = @"^i([0-9]*)$";

        /// <summary>
        /// The class holds no state beyond a constant, so one shared instance serves every caller.
        /// </summary>
        public static readonly NumberInterpolationProvider Instance = new NumberInterpolationProvider();

        public bool CanInterpolate(string token, StockTransferFormattedNumberProviderContext context)
        {
            return Regex.IsMatch(token, numberFormat);
        }

        public string Interpolate(string token, StockTransferFormattedNumberProviderContext context)
        {
            var numberMatch = Regex.Match(token, numberFormat);
            if (numberMatch.Success)
            {
                var formatSpecifier = numberMatch.Groups[1].Value;

                // For token "i5" the format is "D5", so Number 42 becomes "00042". A bare "i"
                // gives "D", which renders 42 with no padding.
                return context.Number.ToString("D" + formatSpecifier);
            }

            // Reached only when Interpolate is called with a token that CanInterpolate would have
            // rejected.
            throw new ArgumentException($"Unknown token '{token}' provided.");
        }
    }

    public class DelegateInterpolationProvider : IInterpolationProvider
    {
        private readonly Func<string, StockTransferFormattedNumberProviderContext, bool> canInterpolateFunc;
        private readonly Func<string, StockTransferFormattedNumberProviderContext, string> interpolateFunc;

        public DelegateInterpolationProvider(Func<string, StockTransferFormattedNumberProviderContext, bool> canInterpolateFunc,
            Func<string, StockTransferFormattedNumberProviderContext, string> interpolateFunc)
        {
            this.canInterpolateFunc = canInterpolateFunc ?? throw new ArgumentNullException(nameof(canInterpolateFunc));
            this.interpolateFunc = interpolateFunc ?? throw new ArgumentNullException(nameof(interpolateFunc));
        }

        public static DelegateInterpolationProvider Create(string token, Func<string, StockTransferFormattedNumberProviderContext, string> interpolateFunc)
        {
            if (interpolateFunc is null) throw new ArgumentNullException(nameof(interpolateFunc));

            // The match uses == on strings, which is exact and case-sensitive; the context is
            // ignored.
            return new DelegateInterpolationProvider(
                canInterpolateFunc: (t, _) => t == token,
                interpolateFunc: interpolateFunc);
        }

        public bool CanInterpolate(string token, StockTransferFormattedNumberProviderContext context)
        {
            return canInterpolateFunc(token, context);
        }

        public string Interpolate(string token, StockTransferFormattedNumberProviderContext context)
        {
            return interpolateFunc(token, context);
        }
    }
}
