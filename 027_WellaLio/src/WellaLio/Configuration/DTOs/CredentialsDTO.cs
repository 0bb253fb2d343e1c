/*
 * Carries credentials in a serializable, validatable form with a plain-text password and a
 * HasPassword flag, and converts them to and from Credentials, whose password goes through
 * SecureStringHelper. ToCredentials validates first and returns null when nothing is set.
 * Otherwise it takes the password from the DTO, makes it empty, or keeps the one from previous
 * credentials.
 */
using System;
using System.Security;
using FluentValidation;
using Newtonsoft.Json;
using WellaLio.Validation;
using ReceiptMapping;
using WellaLio.Core.Data;

namespace WellaLio.Configuration.DTOs {
    public sealed class CredentialsDTO : ValidatableObject, IDeepCloneable<CredentialsDTO> {
        public CredentialsDTO()
            : base(EmptyResult.Instance) {
        }

        public CredentialsDTO(CredentialsDTO dto) : base(dto) {
            if (dto is null) {
                throw new ArgumentNullException(nameof(dto));
            }

            UserName = dto.UserName;
            Password = dto.Password;
            HasPassword = dto.HasPassword;
        }

        public CredentialsDTO(Credentials credentials) : this() {
            if (credentials is null) {
                throw new ArgumentNullException(nameof(credentials));
            }

            UserName = credentials.UserName;
            Password = credentials.Password.Length > 0 ? SecureStringHelper.ToString(credentials.Password) : null;
            // True only for a non-empty secure string, so an empty password round-trips as
            // HasPassword false with no Password.
            HasPassword = credentials.Password.Length > 0;
        }

        /// <summary>
        /// Traces: HasPassword null or true with Password "x" gives "x"; HasPassword false gives an
        /// empty password; with both null but UserName set, the previous password is kept.
        /// </summary>
        internal Credentials? ToCredentials(Credentials? previousCredentials = null) {
            EnsureValidity();

            const string noCredentialsAvailable = "No credentials available.";

            if (UserName == null && Password == null && !(HasPassword ?? false)) {
                return null;
            }

            var password = previousCredentials?.Password;

            // A null flag counts as true here, so a bare Password is used; an explicit false
            // clears the password instead.
            if ((HasPassword ?? true) && Password != null) {
                password = SecureStringHelper.FromString(Password);
            } else if (HasPassword == false) {
                password = SecureStringHelper.FromString(string.Empty);
            }

            // Reached when neither the DTO nor previousCredentials give a password, e.g. UserName
            // "op", Password and HasPassword null, and no previous credentials.
            if (password == null) {
                throw new InvalidOperationException(noCredentialsAvailable);
            }

            return new Credentials(UserName, password);
        }

        public string? UserName { get; set; }

        public string? Password { get; set; }

        /// <summary>
        /// Left out of the JSON while null, so the flag is only written once it has been set.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? HasPassword { get; set; }

        public CredentialsDTO DeepClone() => new CredentialsDTO(this);

        object IDeepCloneable.DeepClone() => DeepClone();
    }
}
