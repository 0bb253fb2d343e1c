/*
 * Carries the SMTP delivery settings for e-mailed receipts and copies them into the printing
 * layer's EmailPrinterSettings through BindTo. Host, Port, Timeout and AddressFrom have validating
 * setters; the other members accept any value, including null strings. Both constructors assign
 * through those setters, so the defaults and every copied value are checked again. Because the
 * record declares its own copy constructor, C# uses that constructor for with-expressions, so a
 * copy made with 'with' also receives Credentials through DeepClone.
 */
using System;
using WellaLio.Core.Data;
using WellaLio.Core.Helpers;
using WellaLio.Infrastructure.Printing.Configuration;

namespace WellaLio.Configuration
{
    public sealed record EmailPrinterConfiguration
    {
        public const bool DefaultAuthenticate = false;
        /// <summary>
        /// Each default goes through its matching validating setter in the parameterless
        /// constructor, so a default that its check rejects makes that constructor throw.
        /// </summary>
        public const string DefaultHost = "smtp.example.com";
        public const int DefaultPort = 25;
        public const bool DefaultEnableSsl = false;
        public const bool DefaultValidateServerCertificate = true;
        public const bool DefaultCheckCertificateRevocation = true;
        public const int DefaultTimeout = 5000;

        public const string DefaultAddressFrom = "mail@example.com";

        private string host;
        private int port;
        private int timeout;
        private string addressFrom;

        public EmailPrinterConfiguration()
        {
            Authenticate = DefaultAuthenticate;
            Host = DefaultHost;
            Port = DefaultPort;
            EnableSsl = DefaultEnableSsl;
            ValidateServerCertificate = DefaultValidateServerCertificate;
            CheckCertificateRevocation = DefaultCheckCertificateRevocation;
            Timeout = DefaultTimeout;
            AddressFrom = DefaultAddressFrom;
        }

        public EmailPrinterConfiguration(EmailPrinterConfiguration configuration)
        {
            if (configuration is null)
                throw new ArgumentNullException(nameof(configuration));

            // Credentials is the only member not assigned as-is: it comes from DeepClone, and a
            // null source stays null.
            Credentials = configuration.Credentials?.DeepClone();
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

        public Credentials Credentials { get; set; }

        /// <summary>
        /// Kept separately from Credentials; the two are copied across without being checked
        /// against each other.
        /// </summary>
        public bool Authenticate { get; set; }

        public string Host
        {
            get => host;
            set
            {
                // A rejected value throws before the field changes, so a failed assignment leaves
                // the earlier host in place.
                if (ValidationHelper.IsHostName(value) == false)
                    throw new ArgumentException("Invalid host.", nameof(value));

                host = value;
            }
        }

        public int Port
        {
            get => port;
            set
            {
                if (ValidationHelper.IsPort(value) == false)
                    throw new ArgumentOutOfRangeException(nameof(value));

                port = value;
            }
        }

        public bool EnableSsl { get; set; }
        public bool ValidateServerCertificate { get; set; }
        public bool CheckCertificateRevocation { get; set; }

        public int Timeout
        {
            get => timeout;
            set
            {
                if (TimeoutHelper.IsTimeout(value) == false)
                    throw new ArgumentOutOfRangeException(nameof(value));

                timeout = value;
            }
        }

        public string AddressFrom
        {
            get => addressFrom;
            set
            {
                if (ValidationHelper.IsEmailAddress(value) == false)
                    throw new ArgumentException("Invalid e-mail address.", nameof(value));

                addressFrom = value;
            }
        }

        public string DisplayName { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        /// <summary>
        /// Copies every member onto an existing settings object. Credentials again goes through
        /// DeepClone rather than passing this object's own reference. Each value also goes through
        /// whatever checks the settings' setters apply.
        /// </summary>
        internal void BindTo(EmailPrinterSettings settings)
        {
            if (settings is null)
                throw new ArgumentNullException(nameof(settings));

            settings.Credentials = Credentials?.DeepClone();
            settings.Authenticate = Authenticate;
            settings.Host = Host;
            settings.Port = Port;
            settings.EnableSsl = EnableSsl;
            settings.ValidateServerCertificate = ValidateServerCertificate;
            settings.CheckCertificateRevocation = CheckCertificateRevocation;
            settings.Timeout = Timeout;
            settings.AddressFrom = AddressFrom;
            settings.DisplayName = DisplayName;
            settings.Subject = Subject;
            settings.Body = Body;
        }
    }
}
