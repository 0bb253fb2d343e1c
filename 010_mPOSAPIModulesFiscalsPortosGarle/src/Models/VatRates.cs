/*
 * Holds exactly five VAT rates, one per VAT category, built from bytes and looked up by category.
 * Equality compares the rate sequences in order. The hash mixes the rates in the same order, so
 * equal sequences hash alike.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Models
{
    internal sealed class VatRates
    {
        private readonly VatRate[] rates;

        public const int Count = 5;

        public VatRates(params byte[] rates)
        {
            if (rates is null)
            {
                throw new ArgumentNullException(nameof(rates));
            }

            // Any count other than five throws; e.g. four bytes give an ArgumentException that
            // reports 4.
            var ratesCount = rates.Count();
            if (ratesCount != Count)
            {
                var msg = $"To create {nameof(VatRates)} collection, {Count} elements are expected, but got {ratesCount}.";
                throw new ArgumentException(msg, nameof(rates));
            }

            var list = new List<VatRate>();
            for (var i = 0; i < Count; i++)
            {
                // Each byte converts implicitly to VatRate here, so any value above 100 throws
                // while the list is built.
                var item = rates.ElementAt(i);
                list.Add(item);
            }

            this.rates = list.ToArray();
        }

        public int Length => rates.Length;

        /// <summary>
        /// Category 1 maps to index 0 and category 5 to index 4.
        /// </summary>
        public VatRate GetRate(VatCategory vatCategory)
        {
            var index = vatCategory - 1;
            return rates[index];
        }

        /// <summary>
        /// Returns a new array, so callers cannot change the stored rates through it.
        /// </summary>
        public VatRate[] ToArray() => rates.ToArray();

        /// <summary>
        /// An object that is not VatRates becomes null through 'as' and compares unequal.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as VatRates);

        public bool Equals(VatRates other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return other != null && rates.SequenceEqual(other.rates);
        }

        public override int GetHashCode()
        {
            var hash = -2128831035;
            foreach (var rate in rates)
            {
                hash = (hash * 16777619) ^ rate.GetHashCode();
            }
            return hash;
        }
    }
}
