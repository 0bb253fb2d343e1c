/*
 * Assigns a letter to each VAT rate amount in a rate collection and looks it up when printing. The
 * letters are computed once, in the constructor. A rate marked none prints as a space, and an
 * amount with no letter throws.
 */
using System.Collections.Immutable;

using Messages;

using WellaLio;

using VatRates;
using WellaLio.Core.Data;

namespace App.Serialization;

internal sealed class VatRateLetters
{
    private readonly IDictionary<VatRate, char> letters;

    public VatRateLetters(VatRateCollection vatRates)
    {
        this.letters = CreateLetters(vatRates);
    }

    public char GetLetter(VatRate vatRate)
    {
        if (vatRate.IsNone)
        {
            return ' ';
        }

        if (this.letters.TryGetValue(vatRate, out char letter))
        {
            return letter;
        }

        throw new InvalidOperationException($"{Strings.jg()}{vatRate}{Strings.jH()}");
    }

    private static IDictionary<VatRate, char> CreateLetters(VatRateCollection vatRates)
    {
        var result = new Dictionary<VatRate, char>();
        for (int i = 0; i < vatRates.Count; i++)
        {
            // The entries are materialized so that their count can drive the letter offset.
            ImmutableList<KeyValuePair<VatRateCategory, VatRateInfo?>> rates = vatRates[i].GetRateEntries(true).ToImmutableList();
            for (int j = 0; j < rates.Count; j++)
            {
                KeyValuePair<VatRateCategory, VatRateInfo?> rate = rates[j];
                if (rate.Value.HasValue)
                {
                    // The letter follows the entry's position, so entries without a value still
                    // use up a letter: with 3 entries each, i=1, j=1 gives 'A'+4, which is 'E'.
                    char letter = (char)('A' + rates.Count * i + j);
                    VatRate amount = rate.Value.Value.Amount;
                    // When an amount repeats, the first letter assigned to it is kept.
                    if (!result.ContainsKey(amount))
                    {
                        result.Add(amount, letter);
                    }
                }
            }
        }

        return result;
    }
}
