/*
 * Carries only the UUID of the request that a registration response answers. Create rejects a null
 * result and otherwise copies the UUID from that result's header; the response records use it to
 * build the request they pair with a response.
 */
using System;
using WellaLio.Core.Services;

namespace WellaLio.Core.Data.Records
{
    public sealed class RegistrationResponseRequest
    {
        #region Fields

        private readonly Guid uuidField;

        #endregion

        #region Constructors

        public RegistrationResponseRequest(Guid requestUuid)
        {
            uuidField = requestUuid;
        }

        #endregion

        #region Public properties

        public Guid UUID
        {
            get { return uuidField; }
        }

        #endregion

        #region Public methods

        public static RegistrationResponseRequest Create(RegistrationResult registrationResult)
        {
            if (registrationResult == null)
                throw new ArgumentNullException(nameof(registrationResult));

            return new RegistrationResponseRequest(registrationResult.Header.RequestUUID);
        }

        #endregion
    }
}
