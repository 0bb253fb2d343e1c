/*
 * Base for registration requests: holds the registration data, which must not be null, and an
 * optional external id. Both values are fixed at construction and exposed read-only.
 */
#region Using directives

using System;

#endregion

namespace WellaLio
{
    public abstract class RegisterRequest
    {
        readonly Identifier       _externalId;
        readonly RegistrationData _data;

        /// <summary>
        /// A request built without an external id has ExternalId null.
        /// </summary>
        protected RegisterRequest( RegistrationData data ) : this( null, data ) { }

        protected RegisterRequest( Identifier externalId, RegistrationData data )
        {
            _externalId = externalId;
            // Null data is rejected here, so Data is never null for any instance.
            _data       = data ?? throw new ArgumentNullException( nameof(data) );
        }

        public Identifier ExternalId => _externalId;

        public RegistrationData Data => _data;
    }
}
