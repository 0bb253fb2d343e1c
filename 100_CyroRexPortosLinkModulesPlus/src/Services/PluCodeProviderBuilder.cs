/*
 * Builds an IPluCodeProvider from a table of the highest PLU code per stock name. Every AddData
 * overload funnels into AddData(string, int), which alone writes the dictionary, and Build passes
 * that dictionary to PluCodeProvider.
 */
using System.Diagnostics.CodeAnalysis;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.Plus.Services;

internal sealed class PluCodeProviderBuilder
{
    #region Data

    private readonly IDictionary<string, int> data = new Dictionary<string, int>();

    #endregion

    #region Public methods

    public PluCodeProviderBuilder AddData(IEnumerable<PluId> pluIds)
    {
        if (pluIds == null)
        {
            throw new ArgumentNullException(nameof(pluIds));
        }

        foreach (var pluId in pluIds)
        {
            this.AddData(pluId);
        }

        return this;
    }

    public PluCodeProviderBuilder AddData(
        IEnumerable<Plu> plus)
    {
        if (plus == null)
        {
            throw new ArgumentNullException(nameof(plus));
        }

        // Plus without a usable stock name are skipped instead of throwing. Codes 3 and 7 under
        // "A" reach the dictionary as A→7.
        foreach (var group in plus.GroupBy(i => i.StockName))
        {
            string stockName = group.Key;

            if (string.IsNullOrWhiteSpace(stockName))
            {
                continue;
            }

            int code = group.Max(i => i.Code);

            this.AddData(stockName, code);
        }

        return this;
    }

    public PluCodeProviderBuilder AddData(PluId pluId)
    {
        return this.AddData(pluId.StockName, pluId.Code);
    }

    public PluCodeProviderBuilder AddData([NotNull] string stockName, int code)
    {
        if (string.IsNullOrWhiteSpace(stockName))
        {
            throw new ArgumentException($"'{nameof(stockName)}' cannot be null or whitespace.", nameof(stockName));
        }

        // Only a higher code replaces the stored one: with "A" at 9, adding ("A", 7) keeps 9, so
        // call order doesn't matter. Keys compare ordinally and case-sensitively.
        if (!this.data.TryGetValue(stockName, out var oldCode) || code > oldCode)
        {
            this.data[stockName] = code;
        }

        return this;
    }

    public IPluCodeProvider Build()
    {
        return new PluCodeProvider(this.data);
    }

    #endregion
}
