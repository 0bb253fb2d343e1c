namespace WellaLio.Core.Data
{
    using WellaLio.Core.Data.Records;

    /// <summary>
    /// Represents exchange record for registration of new cash register location.
    /// </summary>
    public sealed class LocationRegistrationRecordExchange : RegistrationRecordExchange
    {
        #region Construction and Initialization

        /// <summary>
        /// Initialize an instance of <see cref="LocationRegistrationRecordExchange" /> class.
        /// </summary>
        /// <param name="requestRecord"></param>
        /// <param name="responseRecord"></param>
        public LocationRegistrationRecordExchange(LocationRegistrationRequestRecord requestRecord, LocationRegistrationResponseRecord responseRecord)
            : base(requestRecord, responseRecord)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the request record.
        /// </summary>
        public new LocationRegistrationRequestRecord RequestRecord => (LocationRegistrationRequestRecord)base.RequestRecord;

        /// <summary>
        /// Gets the response record.
        /// </summary>
        public new LocationRegistrationResponseRecord ResponseRecord => (LocationRegistrationResponseRecord)base.ResponseRecord;

        #endregion

        #region Overrides

        /// <inheritdoc />
        public override RegisterResult ToRegisterResult()
        {
            // The result is built from the typed records of this exchange.
            var result = RegisterLocationResult.Create(this);

            return result;
        }

        /// <inheritdoc />
        public override RegistrationExchange ToRegistrationExchange()
        {
            // The response record may be missing, in which case the exchange is built with a null
            // response.
            return new LocationRegistrationExchange(this.RequestRecord.Request, this.ResponseRecord?.Response);
        }

        #endregion
    }
}
