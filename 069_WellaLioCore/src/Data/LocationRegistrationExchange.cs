namespace WellaLio.Core.Data
{
    /// <summary>
    /// Represents exchange of messages for registration of new cash register location.
    /// </summary>
    public sealed class LocationRegistrationExchange : RegistrationExchange<LocationRegistrationRequest, LocationRegistrationResponse>
    {
        #region Construction and Initialization

        /// <summary>
        /// Initialize an instance of <see cref="LocationRegistrationExchange" /> class.
        /// </summary>
        /// <param name="request"></param>
        public LocationRegistrationExchange(LocationRegistrationRequest request)
            : base(request)
        {
        }

        /// <summary>
        /// Initialize an instance of <see cref="LocationRegistrationExchange" /> class.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="response"></param>
        public LocationRegistrationExchange(LocationRegistrationRequest request, LocationRegistrationResponse response)
            : base(request, response)
        {
        }

        #endregion
    }
}
