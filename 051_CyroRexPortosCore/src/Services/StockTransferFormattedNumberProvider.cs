/*
 * Builds formatted stock transfer numbers by replacing each {token} in a format string with text
 * from the first registered interpolation provider that accepts it. The default providers format
 * the context date in UTC, using the token itself as a .NET custom date format, and add
 * NumberInterpolationProvider; an unknown token throws ArgumentException.
 */
using CyroRex.Portos.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace CyroRex.Portos.Core.Services
{
    public sealed class StockTransferFormattedNumberProviderContext
    {
        public DateTimeOffset Date { get; set; }

        public uint Number { get; set; }
    }

    public class DefaultStockTransferFormattedNumberProvider : IStockTransferFormattedNumberProvider
    {
        /// <summary>
        /// Shared instance; its provider list is mutable, so providers added to it affect every
        /// caller of Instance.
        /// </summary>
        public static readonly DefaultStockTransferFormattedNumberProvider Instance =
            new DefaultStockTransferFormattedNumberProvider();

        public List<IInterpolationProvider> InterpolationProviders { get; } = new List<IInterpolationProvider>();

        public DefaultStockTransferFormattedNumberProvider()
        {
            RegisterDefaultInterpolationProviders();
        }

        /// <summary>
        /// Group 2 captures the token name without braces. Text outside braces, and braces around
        /// anything other than letters and digits, are copied unchanged; for example, {dd} with a
        /// date on day 5 yields 05.
        /// </summary>
        public string CreateFormattedNumber(string format, StockTransferFormattedNumberProviderContext context)
        {
            var matchEvaluator = new MatchEvaluator(token => Interpolate(token, context));
            return Regex.Replace(format, "({([a-zA-Z0-9]+)})", matchEvaluator);
        }

        private string Interpolate(Match match, StockTransferFormattedNumberProviderContext context)
        {
            var token = match.Groups[2].Value;

            // The first matching provider wins, so the defaults registered in the constructor take
            // precedence over providers appended later.
            var provider = this.InterpolationProviders.FirstOrDefault(i => i.CanInterpolate(token, context));
            if (provider is null)
                throw new ArgumentException($"Unknown token '{token}' provided.");

            return provider.Interpolate(token, context);
        }

        private void RegisterDefaultInterpolationProviders()
        {
            InterpolationProviders.Add(DelegateInterpolationProvider.Create(
                "dd",
                (t, c) => c.Date.UtcDateTime.ToString(t)));
            InterpolationProviders.Add(DelegateInterpolationProvider.Create(
                "MM",
                (t, c) => c.Date.UtcDateTime.ToString(t)));
            InterpolationProviders.Add(DelegateInterpolationProvider.Create(
                "yy",
                (t, c) => c.Date.UtcDateTime.ToString(t)));
            InterpolationProviders.Add(DelegateInterpolationProvider.Create(
                "yyyy",
                (t, c) => c.Date.UtcDateTime.ToString(t)));
            InterpolationProviders.Add(NumberInterpolationProvider.Instance);
        }
    }
}
