/*
 * Immutable request payload that registers a location for a cash register, holding the creation
 * date, tax number, cash register code and Location. The constructor rejects dates earlier than
 * Constants.BigBang and any null reference. The base-class properties are served from the stored
 * fields. Equality compares all four values using each type's own static Equals, and the hash
 * mixes the same four values.
 */
namespace WellaLio.Core.Data
{
    using System;

    public sealed class LocationRegistrationRequestLocation : RegistrationRequestData, IEquatable<LocationRegistrationRequestLocation>
    {
        public LocationRegistrationRequestLocation(DateTimeOffset createDate, TaxNumber dic, ORPCode cashRegisterCode, Location location)
        {
            // Checked before any field is assigned, so a rejected date throws before anything is
            // stored.
            if (createDate < Constants.BigBang) throw new ArgumentOutOfRangeException(nameof(createDate), $"Invalid for dates earlier than '{ Constants.BigBang }'");

            this.createDate = createDate;
            this.dic = dic ?? throw new ArgumentNullException(nameof(dic));
            this.cashRegisterCode = cashRegisterCode ?? throw new ArgumentNullException(nameof(cashRegisterCode));
            this.location = location ?? throw new ArgumentNullException(nameof(location));
        }

        private readonly DateTimeOffset createDate;
        private readonly ORPCode cashRegisterCode;
        private readonly TaxNumber dic;
        private readonly Location location;

        public override DateTimeOffset CreateDate => createDate;
        public override ORPCode CashRegisterCode => cashRegisterCode;
        public override TaxNumber DIC => dic;

        public Location Location => location;

        public override int GetHashCode()
        {
            unchecked
            {
                // Starts from the FNV offset basis and multiplies by the FNV prime before each
                // XOR. unchecked lets the multiplication wrap instead of throwing on overflow.
                int hash = (int)2166136261;
                hash = (hash * 16777619) ^ CreateDate.GetHashCode();
                hash = (hash * 16777619) ^ DIC?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ CashRegisterCode?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ Location?.GetHashCode() ?? 0;
                return hash;
            }
        }

        public override bool Equals(object obj) => Equals(obj as LocationRegistrationRequestLocation);
        public bool Equals(LocationRegistrationRequestLocation other) => Equals(this, other);

        public static bool Equals(LocationRegistrationRequestLocation x, LocationRegistrationRequestLocation y)
        {
            // The reference check also makes two nulls equal; the null check below then rejects a
            // single null.
            if (ReferenceEquals(x, y)) return true;
            if (x is null || y is null) return false;

            // DateTimeOffset equality compares the instant, so the same moment expressed with
            // different offsets counts as equal.
            return x.CreateDate == y.CreateDate
                && TaxNumber.Equals(x.DIC, y.DIC)
                && ORPCode.Equals(x.CashRegisterCode, y.CashRegisterCode)
                && Data.Location.Equals(x.Location, y.Location);
        }

        public static bool operator ==(LocationRegistrationRequestLocation x, LocationRegistrationRequestLocation y) => Equals(x, y);
        public static bool operator !=(LocationRegistrationRequestLocation x, LocationRegistrationRequestLocation y) => !Equals(x, y);
    }
}
