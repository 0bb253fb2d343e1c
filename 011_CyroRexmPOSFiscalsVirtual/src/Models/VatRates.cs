/*
 * Fixed set of exactly five validated VAT rates, read by 1-based category number and compared
 * element by element.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.mPOS.Fiscals.Virtual.Models
{
	internal class VatRates
	{
		private readonly byte[] rates;
		public VatRates(params byte[] rates)
		{
			if (rates == null)
			{
				throw new ArgumentNullException(nameof(rates));
			}

			// Exactly five rates are required, and each one is validated before the array is
			// stored.
			var valuesCount = rates.Count();
			if (valuesCount != 5)
			{
				var exceptionMessage = $"Invalid values count. Expected 5, got {valuesCount}.";
				throw new ArgumentException(exceptionMessage, nameof(rates));
			}

			var values = new List<byte>(5);
			for (byte index = 0; index < 5; index++)
			{
				var rate = rates.ElementAt(index);
				rate.ThrowIfIsNotValidVatRate();

				values.Add(rate);
			}

			this.rates = values.ToArray();
		}

		public byte Rate1 => GetRate(1);
		public byte Rate2 => GetRate(2);
		public byte Rate3 => GetRate(3);
		public byte Rate4 => GetRate(4);
		public byte Rate5 => GetRate(5);

		public int Length => rates.Length;

		public byte GetRate(byte vatCategory)
		{
			vatCategory.ThrowIfIsNotValidVatCategory();

			// Category 1 reads rates[0] and category 5 reads rates[4].
			return rates[vatCategory - 1];
		}

		public byte[] ToArray()
		{
			return rates;
		}

		public override bool Equals(object obj)
		{
			// Any object that is not a VatRates becomes null here and compares as unequal.
			return Equals(obj as VatRates);
		}

		public bool Equals(VatRates other)
		{
			if (ReferenceEquals(this, other))
			{
				return true;
			}

			if (other == null)
			{
				return false;
			}

			return rates.SequenceEqual(other.rates);
		}

		public override int GetHashCode()
		{
			// Each rate is folded in by multiplying the running hash and XOR-ing in the rate, so
			// equal rate sequences give equal hashes, as Equals requires.
			unchecked // use overflow concept of +operator instead of if-then
			{
				int hash = (int)2166136261;
				foreach (var rate in rates)
				{
					hash = hash * 16777619 ^ rate.GetHashCode();
				}
				return hash;
			}
		}
	}
}
