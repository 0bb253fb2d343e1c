namespace WellaLio.Core.Data
{
    using System;

    /// <summary>
    /// Represents a request header for register new cash register order.
    /// </summary>
    public sealed class LocationRegistrationRequestHeader : RegistrationRequestHeader
    {
        #region Construction and Initialization

        /// <inheritdoc />
        /// <param name="requestDate">The Datum i cas vystavenia (pri pocite datum a cas prijatia dopytu na registraciu nazac.).</param>
        /// <param name="swId">Kod softverovej aplikacie.</param>
        /// <param name="uuid">Unikatny UUID.</param>
        public LocationRegistrationRequestHeader(DateTimeOffset requestDate, SWID swId, Guid uuid)
            : base(requestDate, 1, swId, uuid, uuid)
        {
        }

        /// <inheritdoc />
        /// <param name="requestDate">The Datum i cas vystavenia (pri pocite datum a cas prijatia dopytu na registraciu nazac.).</param>
        /// <param name="sendingCount">Urcuje kolko krat bola poziadavka odoslana.</param>
        /// <param name="swId">Kod softverovej aplikacie.</param>
        /// <param name="originUuid">Unikatny UUID – uvadza sa pre povodnu poziadavku aj pri opetovnom posielani.</param>
        /// <param name="uuid">Unikatny UUID.</param>
        public LocationRegistrationRequestHeader(DateTimeOffset requestDate, UInt32 sendingCount, SWID swId, Guid originUuid, Guid uuid)
            : base(requestDate, sendingCount, swId, originUuid, uuid)
        {
        }

        #endregion

        #region Equality

        /// <summary>
        /// Hash function for a specified values.
        /// </summary>
        /// <returns></returns>
        public override Int32 GetHashCode()
        {
            // A null SWID turns the running hash to 0 at that step, and the later fields are still
            // mixed in.
            return
                unchecked(
                    ((((( -2128831035 * 16777619 ^ this.RequestDate.GetHashCode()) * 16777619
                        ^ this.SendingCount.GetHashCode()) * 16777619
                            ^ this.SWID?.GetHashCode() ?? 0) * 16777619
                                ^ this.OriginUUID.GetHashCode()) * 16777619)
                                    ^ this.UUID.GetHashCode()
                );
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The object to compare with the current instance.</param>
        /// <returns>Returns <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.</returns>
        public override Boolean Equals(Object obj)
        {
            var asObj = obj as LocationRegistrationRequestHeader;

            var areEqual = LocationRegistrationRequestHeader.Equals(this, asObj);

            return areEqual;
        }

        /// <summary>
        /// Determines whether the specified <see cref="LocationRegistrationRequestHeader" />, is equal to this instance.
        /// </summary>
        /// <param name="other">The object to compare with the current instance.</param>
        /// <returns>Returns <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.</returns>
        public Boolean Equals(LocationRegistrationRequestHeader other)
        {
            return Equals(this, other);
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public static Boolean Equals(LocationRegistrationRequestHeader x, LocationRegistrationRequestHeader y)
        {
            if (Object.ReferenceEquals(x, y))
            {
                return true;
            }
            else if (x == null || y == null)
            {
                return false;
            }

            // Every field must match, including UUID and SendingCount, so two sends of the same
            // request are never equal.
            var result = true
                && (x.RequestDate == y.RequestDate)
                && (x.SendingCount == y.SendingCount)
                && (SWID.Equals(x.SWID, y.SWID))
                && (x.OriginUUID.Equals(y.OriginUUID))
                && (x.UUID.Equals(y.UUID))
                ;

            return result;
        }

        #endregion
    }
}
