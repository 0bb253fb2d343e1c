namespace WellaLio.Core.Data
{
    using System;
    using App.Text;

    /// <summary>
    /// Represents a location of cash register.
    /// </summary>
    public sealed class Location : IDeepCloneable<Location>, IDeepCloneable, IEquatable<Location>

    {
        #region Private Fields

        /// <summary>
        /// Holds a GeoCoordinates, PhysicalAddress or CashRegisterOtherLocation, chosen by the
        /// public constructors and matched by ri.
        /// </summary>
        private readonly ICloneable rh;
        private readonly LocationType ri;

        #endregion

        #region Construction and Initialization

        /// <summary>
        /// Constructs a new instance of <see cref="Location" /> class with the <see cref="Value"/> is <paramref name="gps"/> and <see cref="Type"/> is <see cref="LocationType.GPS"/>.
        /// </summary>
        /// <param name="gps">The <see cref="GeoCoordinates" /> of location.</param>
        public Location(GeoCoordinates gps)
          : this(gps, LocationType.GPS)
        {
        }

        /// <summary>
        /// Constructs a new instance of <see cref="Location" /> class with the <see cref="Value"/> is <paramref name="address"/> and <see cref="Type"/> is <see cref="LocationType.Address"/>.
        /// </summary>
        /// <param name="address">The <see cref="PhysicalAddress" /> of location.</param>
        public Location(PhysicalAddress address)
          : this(address, LocationType.Address)
        {
            // This check runs after the chained private constructor has already stored the value.
            if (address == null)
            {
                throw new ArgumentNullException(nameof(address));
            }
        }

        /// <summary>
        /// Constructs a new instance of <see cref="Location" /> class with the <see cref="Value"/> is <paramref name="other"/> and <see cref="Type"/> is <see cref="LocationType.Other"/>.
        /// </summary>
        /// <param name="other">The <see cref="CashRegisterOtherLocation" /> of location.</param>
        public Location(CashRegisterOtherLocation other)
          : this(other, LocationType.Other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }
        }

        /// <summary>
        /// Does not check the value; DeepClone uses it to copy a location whose clone may come out
        /// null.
        /// </summary>
        private Location(ICloneable value, LocationType type)
        {
            this.rh = value;
            this.ri = type;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The location value.
        /// </summary>
        public ICloneable Value => this.rh;

        /// <summary>
        /// The location type.
        /// </summary>
        public LocationType Type => this.ri;

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets <see cref="GeoCoordinates" />. If the <see cref="Type"/> property is not <see cref="LocationType.GPS"/> then a <see cref="InvalidOperationException"/> is thrown.
        /// </summary>
        /// <returns>The instance of <see cref="GeoCoordinates"/>.</returns>
        public GeoCoordinates GetGeoCoordinates()
        {
            if (this.Type == LocationType.GPS)
            {
                // The cast holds because the type and the value are set together in the
                // constructors.
                return (GeoCoordinates)this.Value;
            }

            throw new InvalidOperationException(StringTable.GetString240());
        }

        /// <summary>
        /// Gets <see cref="PhysicalAddress" />. If the <see cref="Type"/> property is not <see cref="LocationType.Address"/> then a <see cref="InvalidOperationException"/> is thrown.
        /// </summary>
        /// <returns>The instance of <see cref="PhysicalAddress"/>.</returns>
        public PhysicalAddress GetPhysicalAddress()
        {
            if (this.Type == LocationType.Address)
            {
                return (PhysicalAddress)this.Value;
            }

            throw new InvalidOperationException(StringTable.GetString241());
        }

        /// <summary>
        /// Gets <see cref="CashRegisterOtherLocation" />. If the <see cref="Type"/> property is not <see cref="LocationType.Other"/> then a <see cref="InvalidOperationException"/> is thrown.
        /// </summary>
        /// <returns>The instance of <see cref="CashRegisterOtherLocation"/>.</returns>
        public CashRegisterOtherLocation GetOther()
        {
            if (this.Type == LocationType.Other)
            {
                return (CashRegisterOtherLocation)this.Value;
            }

            throw new InvalidOperationException(StringTable.GetString242());
        }

        #endregion

        #region IEqualityComparer

        /// <inheritdoc />
        public override Int32 GetHashCode()
        {
            unchecked
            {
                // Follows the FNV-1a style: the seed times the prime, then each field XORed in and
                // multiplied.
                const Int32 prime = 16777619;

                Int32 hash = -2128831035 * prime;

                hash = (hash ^ this.Type.GetHashCode()) * prime;

                // A null value makes the XOR null, so the whole hash falls back to 0 instead of
                // mixing in the type.
                return (hash ^ this.Value?.GetHashCode()) ?? 0;
            }
        }

        /// <inheritdoc />
        public override Boolean Equals(Object obj)
        {
            return this.Equals(obj as Location);
        }

        #endregion

        #region IEquatable<Location>

        /// <inheritdoc />
        public Boolean Equals(Location other)
        {
            return Equals(this, other);
        }

        /// <inheritdoc />
        public static Boolean Equals(Location x, Location y)
        {
            if (Object.ReferenceEquals(x, y))
            {
                return true;
            }
            else if (Object.ReferenceEquals(x, null) || Object.ReferenceEquals(y, null))
            {
                return false;
            }

            // The type must match as well as the value, so two values that compare equal but
            // differ in type are kept apart.
            return (x.Type == y.Type) && Location.ValuesEqual(x.Value, y.Value);
        }

        /// <inheritdoc />
        public static Boolean operator ==(Location x, Location y)
        {
            return Equals(x, y);
        }

        /// <inheritdoc />
        public static Boolean operator !=(Location x, Location y)
        {
            return !Equals(x, y);
        }

        private static Boolean ValuesEqual(System.ICloneable first, System.ICloneable second)
        {
            if (Object.ReferenceEquals(first, second))
            {
                return true;
            }
            else if (first == null || second == null)
            {
                return false;
            }
            else if (first.GetType() != second.GetType())
            {
                return false;
            }

            return first.Equals(second);
        }

        #endregion

        #region IDeepCloneable

        /// <summary>
        /// Creates a copy of this instance.
        /// </summary>
        /// <returns>The copy of this instance.</returns>
        public Location DeepClone()
        {
            // Clone results that are not ICloneable become null under as.
            var clonedValue = this.Value?.Clone() as System.ICloneable;

            return new Location(clonedValue, this.Type);
        }

        /// <inheritdoc />
        Object IDeepCloneable.DeepClone()
        {
            return this.DeepClone();
        }

        #endregion
    }
}
