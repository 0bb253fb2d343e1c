namespace WellaLio.Core.Data
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Represents a order request for register new cash register order.
    /// </summary>
    public sealed class LocationRegistrationRequest : RegistrationRequest
    {
        #region Construction and Initialization

        /// <summary>
        /// Initialize an instanceof <see cref="LocationRegistrationRequest"/> class.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="header"></param>
        /// <param name="locationData"></param>
        public LocationRegistrationRequest(Guid id, LocationRegistrationRequestHeader header, LocationRegistrationRequestLocation locationData)
            : this(id, null, header, locationData)
        {
        }

        /// <summary>
        /// Initialize an instance of <see cref="LocationRegistrationRequest"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="externalId">The external id.</param>
        /// <param name="header">The header.</param>
        /// <param name="locationData">The data.</param>
        public LocationRegistrationRequest(Guid id, ID externalId, LocationRegistrationRequestHeader header, LocationRegistrationRequestLocation locationData)
            : base(id, externalId, header, locationData)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Returns the header.
        /// </summary>
        public new LocationRegistrationRequestHeader Header => (LocationRegistrationRequestHeader)base.Header;

        /// <summary>
        /// Returns data.
        /// </summary>
        public new LocationRegistrationRequestLocation Data => (LocationRegistrationRequestLocation)base.Data;

        #endregion

        #region Equality

        /// <summary>
        /// Hash function for a specified values.
        /// </summary>
        /// <returns></returns>
        public override Int32 GetHashCode()
        {
            // With the null-coalescing operators, a null ExternalId, Header or Data resets the
            // running hash to 0 at that step rather than skipping it.
            return
                unchecked(
                    (((( -2128831035 * 16777619 ^ Id.GetHashCode()) * 16777619
                         ^ ExternalId?.GetHashCode() ?? 0) * 16777619
                           ^ Header?.GetHashCode() ?? 0) * 16777619)
                            ^ Data?.GetHashCode() ?? 0
                );
        }

        /// <inheritdoc />
        public override Boolean Equals(Object obj)
        {
            var asObj = obj as LocationRegistrationRequest;

            var areEqual = Equals(this, asObj);

            return areEqual;
        }

        /// <inheritdoc />
        public Boolean Equals(LocationRegistrationRequest other)
        {
            return Equals(this, other);
        }

        /// <inheritdoc />
        public static Boolean Equals(LocationRegistrationRequest x, LocationRegistrationRequest y)
        {
            // The static Equals compares Id, ExternalId, header and data, so a retry with a new
            // header is not equal to its source.
            if (Object.ReferenceEquals(x, y))
            {
                return true;
            }
            else if (x == null || y == null)
            {
                return false;
            }

            var result = true
                && (x.Id == y.Id)
                && (x.ExternalId == y.ExternalId)
                && (LocationRegistrationRequestHeader.Equals(x.Header, y.Header))
                && (LocationRegistrationRequestLocation.Equals(x.Data, y.Data))
                ;

            return result;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates and returns a instance of <see cref="LocationRegistrationRequest" /> class which is prepared for another attempt to submit the message to the financial administration and to resent the message.
        /// </summary>
        /// <param name="swId">The SW ID</param>
        /// <param name="now">The now.</param>
        /// <param name="uuid">The uuid.</param>
        /// <returns></returns>
        public LocationRegistrationRequest CreateRetryRequest(SWID swId, DateTimeOffset now, Guid uuid)
        {
            // A retry keeps the Id, ExternalId, data and OriginUUID, takes the given time and new
            // UUID, and raises SendingCount by one, so 1 becomes 2.
            if (swId == null)
            {
                throw new ArgumentNullException(nameof(swId));
            }

            // OriginUUID remain the same

            var originUuid = this.Header.OriginUUID;

            // SendingCount is incremented by one

            var sendingCount = this.Header.SendingCount + 1;

            // UUID is new for each retry

            var newHeader = new LocationRegistrationRequestHeader(now, sendingCount, swId, originUuid, uuid);
            // The location data is shared with the original request, not copied.
            var newRequest = new LocationRegistrationRequest(this.Id, this.ExternalId, newHeader, this.Data);

            return newRequest;
        }

        #endregion
    }
}
