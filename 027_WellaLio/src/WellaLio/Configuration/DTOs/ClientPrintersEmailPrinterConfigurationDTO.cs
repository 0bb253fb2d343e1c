/*
 * Carries email printer settings between the client and EmailPrinterConfiguration, with nullable
 * fields so an unset value can be told apart from a set one. The DTO is created empty, copied from
 * another DTO, or mapped from a configuration. ToConfiguration maps it back and fills unset fields
 * from EmailPrinterConfiguration defaults. Credentials are the only nested object. They are
 * deep-cloned on copy and converted together with the previous configuration's credentials on the
 * way back. Unlike the other DTOs shown, this class is not sealed.
 */
using System;
using WellaLio.Validation;
using Utilities;

namespace WellaLio.Configuration.DTOs
{
    public class ClientPrintersEmailPrinterConfigurationDTO : ValidatableObject, IDeepCloneable<ClientPrintersEmailPrinterConfigurationDTO>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ClientPrintersEmailPrinterConfigurationDTO() : base(EmailPrinterConfigurationValidator.Instance)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dto">The DTO object to make a copy of</param>
        /// <exception cref="ArgumentNullException">Thrown when DTO is <c>null</c>.</exception>
        public ClientPrintersEmailPrinterConfigurationDTO(ClientPrintersEmailPrinterConfigurationDTO dto) : this()
        {
            // Unlike the sibling DTOs, this copy constructor chains to this(), so the validator is
            // handed to the base before dto is checked for null.
            if (dto == null)
            {
                throw new ArgumentNullException(nameof(dto));
            }

            // Credentials is the only member that is cloned. The string fields are immutable in
            // .NET, so copying their references is enough.
            Credentials = dto.Credentials?.DeepClone();
            Authenticate = dto.Authenticate;
            Host = dto.Host;
            Port = dto.Port;
            EnableSsl = dto.EnableSsl;
            ValidateServerCertificate = dto.ValidateServerCertificate;
            CheckCertificateRevocation = dto.CheckCertificateRevocation;
            Timeout = dto.Timeout;
            AddressFrom = dto.AddressFrom;
            DisplayName = dto.DisplayName;
            Subject = dto.Subject;
            Body = dto.Body;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="configuration">The configuration object to be mapped into a DTO object</param>
        /// <exception cref="ArgumentNullException">Thrown when configuration is <c>null</c>.</exception>
        public ClientPrintersEmailPrinterConfigurationDTO(EmailPrinterConfiguration configuration) : this()
        {
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            // A missing credentials object stays null rather than becoming an empty
            // CredentialsDTO.
            Credentials = configuration.Credentials != null ? new CredentialsDTO(configuration.Credentials) : null;
            Authenticate = configuration.Authenticate;
            Host = configuration.Host;
            // The configuration holds Port and AddressFrom in their own types, so both are
            // converted explicitly into the DTO's int and string forms. The reverse casts are in
            // ToConfiguration.
            Port = (int)configuration.Port;
            EnableSsl = configuration.EnableSsl;
            ValidateServerCertificate = configuration.ValidateServerCertificate;
            CheckCertificateRevocation = configuration.CheckCertificateRevocation;
            Timeout = configuration.Timeout;
            AddressFrom = (string)configuration.AddressFrom;
            DisplayName = configuration.DisplayName;
            Subject = configuration.Subject;
            Body = configuration.Body;
        }

        internal EmailPrinterConfiguration ToConfiguration(EmailPrinterConfiguration originalConfiguration = null)
        {
            // Validation with EmailPrinterConfigurationValidator runs on the raw values before
            // defaults replace nulls.
            EnsureValidity();

            // Credentials are converted together with originalConfiguration's credentials, which
            // are null when no original is given. In (Port)(Port ?? ...), the first Port is the
            // type and the second is the int? property. A null Port becomes (int)DefaultPort and
            // is cast back, while 587 is cast directly. Host goes through Mask.NullOrEmpty with
            // DefaultHost instead of ??. DisplayName, Subject and Body have no default and stay
            // null when unset.
            return new EmailPrinterConfiguration
            {
                Credentials = Credentials?.ToCredentials(originalConfiguration?.Credentials),
                Authenticate = Authenticate ?? EmailPrinterConfiguration.DefaultAuthenticate,
                Host = Mask.NullOrEmpty(Host, EmailPrinterConfiguration.DefaultHost),
                Port = (Port)(Port ?? (int)EmailPrinterConfiguration.DefaultPort),
                EnableSsl = EnableSsl ?? EmailPrinterConfiguration.DefaultEnableSsl,
                ValidateServerCertificate = ValidateServerCertificate ?? EmailPrinterConfiguration.DefaultValidateServerCertificate,
                CheckCertificateRevocation = CheckCertificateRevocation ?? EmailPrinterConfiguration.DefaultCheckCertificateRevocation,
                Timeout = Timeout ?? EmailPrinterConfiguration.DefaultTimeout,
                AddressFrom = (EmailAddress)(AddressFrom ?? EmailPrinterConfiguration.DefaultAddressFrom),
                DisplayName = DisplayName,
                Subject = Subject,
                Body = Body
            };
        }

        /// <inheritdoc cref="EmailPrinterConfiguration.Credentials" />
        public CredentialsDTO Credentials { get; set; }

        /// <inheritdoc cref="EmailPrinterConfiguration.Authenticate" />
        public bool? Authenticate { get; set; }

        /// <inheritdoc cref="EmailPrinterConfiguration.Host" />
        public string Host { get; set; }

        /// <inheritdoc cref="EmailPrinterConfiguration.Port" />
        public int? Port { get; set; }

        /// <inheritdoc cref="EmailPrinterConfiguration.EnableSsl" />
        public bool? EnableSsl { get; set; }

        /// <inheritdoc cref="EmailPrinterConfiguration.ValidateServerCertificate" />
        public bool? ValidateServerCertificate { get; set; }

        /// <inheritdoc cref="EmailPrinterConfiguration.CheckCertificateRevocation" />
        public bool? CheckCertificateRevocation { get; set; }

        /// <inheritdoc cref="EmailPrinterConfiguration.Timeout" />
        public int? Timeout { get; set; }

        /// <inheritdoc cref="EmailPrinterConfiguration.AddressFrom" />
        public string AddressFrom { get; set; }

        /// <inheritdoc cref="EmailPrinterConfiguration.DisplayName" />
        public string DisplayName { get; set; }

        /// <inheritdoc cref="EmailPrinterConfiguration.Subject" />
        public string Subject { get; set; }

        /// <inheritdoc cref="EmailPrinterConfiguration.Body" />
        public string Body { get; set; }

        /// <summary>
        /// The copy constructor does the deep copy, and this method exposes it through
        /// IDeepCloneable.
        /// </summary>
        public ClientPrintersEmailPrinterConfigurationDTO DeepClone()
        {
            return new ClientPrintersEmailPrinterConfigurationDTO(this);
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
