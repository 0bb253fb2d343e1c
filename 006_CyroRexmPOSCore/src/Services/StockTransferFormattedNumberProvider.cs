/*
 * Builds a stock transfer number by replacing each braced token in a format string with text from
 * a list of interpolation providers. The context passed to those providers carries a date and a
 * number. The first provider whose CanInterpolate accepts a token supplies its text, so the order
 * of the list decides precedence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace CyroRex.mPOS.Core.Services
{
    public sealed class StockTransferFormattedNumberProviderContext
    {
        public DateTimeOffset Date { get; set; }

        public uint Number { get; set; }
    }

    public class DefaultStockTransferFormattedNumberProvider : IStockTransferFormattedNumberProvider
    {
        public List<IInterpolationProvider> InterpolationProviders { get; } = new List<IInterpolationProvider>();

        public DefaultStockTransferFormattedNumberProvider()
        {
            RegisterDefaultInterpolationProviders();
        }

        public string CreateFormattedNumber(string format, StockTransferFormattedNumberProviderContext context)
        {
            // Group 2 holds the bare token. Only letters and digits match, so braces around other
            // characters, and text outside braces, are left literal.
            const string tokenPattern = @"({([a-zA-Z0-9]+)})";

            return Regex.Replace(format, tokenPattern, match => Interpolate(match, context));
        }

        private string Interpolate(Match match, StockTransferFormattedNumberProviderContext context)
        {
            string token = match.Groups[2].Value;

            IInterpolationProvider provider = InterpolationProviders.FirstOrDefault(i => i.CanInterpolate(token, context));

            // One braced token that no provider accepts aborts the whole format with an
            // ArgumentException.
            if (provider == null) throw new ArgumentException("Unknown token '" + token + "' provided.");

            return provider.Interpolate(token, context);
        }

        private void RegisterDefaultInterpolationProviders()
        {
            // Each lambda formats the UTC form of the date with its first argument as a custom
            // format string, so the offset is dropped and a time near midnight can give a
            // different day.
            InterpolationProviders.Add(DelegateInterpolationProvider.Create("dd", (t, c) => c.Date.UtcDateTime.ToString(t)));
            InterpolationProviders.Add(DelegateInterpolationProvider.Create("MM", (t, c) => c.Date.UtcDateTime.ToString(t)));
            InterpolationProviders.Add(DelegateInterpolationProvider.Create("yy", (t, c) => c.Date.UtcDateTime.ToString(t)));
            InterpolationProviders.Add(DelegateInterpolationProvider.Create("yyyy", (t, c) => c.Date.UtcDateTime.ToString(t)));
            InterpolationProviders.Add(NumberInterpolationProvider.Instance);
        }

        /// <summary>
        /// A single shared instance whose provider list is public and mutable; providers added to
        /// it affect every user of Instance and are consulted after the defaults.
        /// </summary>
        public static DefaultStockTransferFormattedNumberProvider Instance { get; } = new DefaultStockTransferFormattedNumberProvider();
    }
}
