/*
 * Hands out rising numeric codes per stock name. It keeps a private copy of the seed counts, and
 * each call advances the count for that stock.
 */
using System;
using System.Collections.Generic;

namespace CyroRex.Portos.Link.Modules.Plus.Services
{
    internal class PluCodeProvider : IPluCodeProvider
    {
        private readonly IDictionary<string, int> data;

        public PluCodeProvider(System.Collections.Generic.IEnumerable<KeyValuePair<string, int>> data)
        {
            if (data is null)
                throw new ArgumentNullException(nameof(data));

            // Copying the seed keeps the counters separate from the caller's collection. Duplicate
            // names in the seed make this constructor throw.
            this.data = new Dictionary<string, int>(data);
        }

        public int GetUnassignedCodeForStock(string stockName)
        {
            if (string.IsNullOrWhiteSpace(stockName))
                throw new ArgumentException($"'{nameof(stockName)}' cannot be null or whitespace.", nameof(stockName));

            // An unknown name leaves code at 0, so its first call returns 1. A stock seeded with 5
            // returns 6 and stores 6.
            data.TryGetValue(stockName, out int code);
            data[stockName] = ++code;

            return code;
        }
    }
}
