/*
 * Pairs a cash register's ORP code with where that register stands, given as GPS coordinates, a
 * physical address or another kind of location, each wrapped into one Location. Every constructor
 * funnels into the two-argument one, which rejects null for either part, so both fields are always
 * set. Equality and the hash both use exactly the code and the location.
 */
using System;
using Adapters;

namespace WellaLio.Core.Data
{
	public sealed class CashRegisterLocation : RegistrationData
	{
		private readonly Location location;
		private readonly ORPCode cashRegisterCode;

		public CashRegisterLocation(ORPCode cashRegisterCode, GeoCoordinates gps)
			: this(cashRegisterCode, new Location(gps))
		{ }

		public CashRegisterLocation(ORPCode cashRegisterCode, PhysicalAddress physicalAddress)
			: this(cashRegisterCode, new Location(physicalAddress))
		{ }

		public CashRegisterLocation(ORPCode cashRegisterCode, CashRegisterOtherLocation other)
			: this(cashRegisterCode, new Location(other))
		{ }

		public CashRegisterLocation(ORPCode cashRegisterCode, Location location)
		{
			this.cashRegisterCode = cashRegisterCode ?? throw new ArgumentNullException(nameof(cashRegisterCode));
			this.location = location ?? throw new ArgumentNullException(nameof(location));
		}

		public Location Location
		{
			get { return this.location; }
		}

		public override ORPCode CashRegisterCode
		{
			get { return this.cashRegisterCode; }
		}

		public override int GetHashCode()
		{
			return new HashCodeBuilder(Array.Empty<object>())
				.MixAll(new object[]
				{
					this.CashRegisterCode,
					this.Location
				})
				.ToHashCode();
		}

		public override bool Equals(object obj)
		{
			// Any object that is not a CashRegisterLocation becomes null through the as cast and
			// so compares unequal.
			return this.Equals(obj as CashRegisterLocation);
		}

		public bool Equals(CashRegisterLocation other)
		{
			if (other == null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			return this.CashRegisterCode == other.CashRegisterCode
				&& this.Location == other.Location;
		}
	}
}
