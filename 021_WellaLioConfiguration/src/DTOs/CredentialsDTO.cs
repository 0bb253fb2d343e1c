/*
 * Holds a user name and a plain-string password copied from a Credentials object, with the
 * password converted by SecureStringHelper.ToString. Null parts of the source stay null.
 */
using System;
using WellaLio.Validation;

namespace WellaLio.Configuration.DTOs
{
    public sealed class CredentialsDTO : ValidatableObject
    {
        public CredentialsDTO() : base(CredentialsDTOValidator.Instance)
        {
        }

        public CredentialsDTO(Credentials credentials) : this()
        {
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            // The constructor does not validate. A null user name copied here later fails the
            // NotEmpty rule.
            if (credentials.UserName != null)
                UserName = credentials.UserName;
            if (credentials.Password != null)
                Password = SecureStringHelper.ToString(credentials.Password);
        }

        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
