/*
 * The abstract base of registration requests: an optional external id plus required registration
 * data, both fixed at construction.
 */
using System;

namespace WellaLio.Core.Data
{
    public abstract class RegisterRequest
    {
        private readonly ID _ExternalId;
        private readonly RegistrationData _Data;

        protected RegisterRequest(RegistrationData data)
            : this(null, data)
        {
        }

        protected RegisterRequest(ID externalId, RegistrationData data)
        {
            _ExternalId = externalId;
            // Null data throws ArgumentNullException, so Data is never null, while externalId may
            // be null.
            _Data = data ?? throw new ArgumentNullException(App.Text.StringTable.GetString153());
        }

        public ID ExternalId => _ExternalId;

        public RegistrationData Data => _Data;
    }
}
