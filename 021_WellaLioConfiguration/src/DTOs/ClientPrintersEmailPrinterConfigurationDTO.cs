/*
 * Carries the email printer settings between an EmailPrinterConfiguration and client-facing form.
 * The constructor copies every field and wraps the credentials in a CredentialsDTO. BindTo runs a
 * validity check and then writes back only the fields that are set, leaving the rest of the target
 * untouched. Every value field is nullable, so null means "keep the current value".
 */
using System;
using WellaLio.Validation;

namespace WellaLio.Configuration.DTOs
{
    public class ClientPrintersEmailPrinterConfigurationDTO : ValidatableObject
    {
        public ClientPrintersEmailPrinterConfigurationDTO()
            : base(ClientPrintersEmailPrinterConfigurationDTOValidator.Instance)
        {
        }

        public ClientPrintersEmailPrinterConfigurationDTO(EmailPrinterConfiguration configuration)
            : this()
        {
            if (configuration == null)
                throw new ArgumentNullException(nameof(configuration));

            // Null source credentials stay null here rather than becoming an empty CredentialsDTO,
            // which would fail its NotEmpty rules.
            Credentials = configuration.Credentials != null ? new CredentialsDTO(configuration.Credentials) : null;
            Authenticate = configuration.Authenticate;
            Host = configuration.Host;
            Port = configuration.Port;
            EnableSsl = configuration.EnableSsl;
            ValidateServerCertificate = configuration.ValidateServerCertificate;
            CheckCertificateRevocation = configuration.CheckCertificateRevocation;
            Timeout = configuration.Timeout;
            AddressFrom = configuration.AddressFrom;
            DisplayName = configuration.DisplayName;
            Subject = configuration.Subject;
            Body = configuration.Body;
        }

        internal void BindTo(EmailPrinterConfiguration configuration)
        {
            if (configuration == null)
                throw new ArgumentNullException(nameof(configuration));

            // The validity check comes before any assignment, so no field of the target is written
            // before it runs.
            EnsureValidity();

            // Credentials are replaced as a whole with a new Credentials built from the
            // plain-string user name and password. There is no per-field merge, and the
            // credentials validator requires both values to be non-empty.
            if (Credentials != null)
                configuration.Credentials = new Credentials(Credentials.UserName, Credentials.Password);

            if (Authenticate.HasValue)
                configuration.Authenticate = Authenticate.Value;

            // String fields use null to mean "not given". An empty string is not null and is
            // written through, so Subject = "" clears the subject.
            if (Host != null)
                configuration.Host = Host;

            if (Port.HasValue)
                configuration.Port = Port.Value;

            if (EnableSsl.HasValue)
                configuration.EnableSsl = EnableSsl.Value;

            if (ValidateServerCertificate.HasValue)
                configuration.ValidateServerCertificate = ValidateServerCertificate.Value;

            if (CheckCertificateRevocation.HasValue)
                configuration.CheckCertificateRevocation = CheckCertificateRevocation.Value;

            if (Timeout.HasValue)
                configuration.Timeout = Timeout.Value;

            if (AddressFrom != null)
                configuration.AddressFrom = AddressFrom;

            if (DisplayName != null)
                configuration.DisplayName = DisplayName;

            if (Subject != null)
                configuration.Subject = Subject;

            if (Body != null)
                configuration.Body = Body;
        }

        /// <summary>
        /// When null, BindTo keeps the configuration's current credentials.
        /// </summary>
        public CredentialsDTO Credentials { get; set; }
        /// <summary>
        /// Bound independently of Credentials. Setting only Authenticate leaves the stored
        /// credentials in place, and the reverse also holds.
        /// </summary>
        public bool? Authenticate { get; set; }

        /// <summary>
        /// Email server host name
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// Email server port.
        /// </summary>
        public int? Port { get; set; }

        /// <summary>
        /// Enable SSL
        /// </summary>
        public bool? EnableSsl { get; set; }

        /// <summary>
        /// Validate the server certificate when TLS is used.
        /// </summary>
        public bool? ValidateServerCertificate { get; set; }

        /// <summary>
        /// Check certificate revocation when TLS is used
        /// </summary>
        public bool? CheckCertificateRevocation { get; set; }

        /// <summary>
        /// Timeout.
        /// </summary>
        public int? Timeout { get; set; }

        /// <summary>
        /// The email address 
        /// </summary>
        public string AddressFrom { get; set; }

        /// <summary>
        /// Display name is what the recipient sees in their Inbox.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Email subject
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// Email body.
        /// </summary>
        public string Body { get; set; }
    }
}
