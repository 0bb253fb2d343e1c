/*
 * Accumulates payment amounts per payment type name in one currency, which is fixed at
 * construction. An amount for a known type is added to its running total, and another summary can
 * be folded in entry by entry. Enumeration yields the name and total pairs.
 */
namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Models
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using CyroRex.Common.Extensions;
    using CyroRex.Math;

    public sealed class PaymentsSummary : IEnumerable<KeyValuePair<string, Money>>
    {
        private readonly string currencyLabel;
        private readonly IDictionary<string, Money> items;

        public PaymentsSummary(string currencyLabel)
        {
            if (String.IsNullOrWhiteSpace(currencyLabel))
            {
                throw new ArgumentException("Invalid currency label.", "currencyLabel");
            }

            this.currencyLabel = currencyLabel;
            this.items = new Dictionary<string, Money>();
        }

        public int Count => this.items.Count;

        public void Add(string paymentTypeName, Money amount)
        {
            // Amounts in any other currency are rejected before the dictionary is touched.
            if (amount.CurrencyLabel != this.currencyLabel)
            {
                throw new InvalidOperationException("Invalid currency label. Expected " + currencyLabel + " got " + amount.CurrencyLabel + ".");
            }

            // Repeated names accumulate, e.g. Cash 10.00 then Cash 5.00 leaves one entry of 15.00.
            if (this.items.ContainsKey(paymentTypeName))
            {
                this.items[paymentTypeName] += amount;
            }
            else
            {
                this.items.Add(paymentTypeName, amount);
            }
        }

        public void Add(PaymentsSummary paymentsSummary)
        {
            if (paymentsSummary == null)
            {
                throw new ArgumentNullException("paymentsSummary");
            }

            // Each entry goes through the single-entry Add, so if the other summary uses a
            // different currency this throws part way through, after earlier entries have already
            // been added.
            foreach (var item in paymentsSummary.items)
            {
                Add(item.Key, item.Value);
            }
        }

        public IEnumerator<KeyValuePair<string, Money>> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }
}
