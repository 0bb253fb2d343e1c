using WellaLio.Core.Data;
using WellaLio.Core.Printing;

namespace WellaLio.Infrastructure.Printing.Configuration
{
    /// <summary>
    /// Settings for sending printed documents by e-mail over SMTP, including TLS and certificate
    /// checks.
    /// </summary>
    public sealed class EmailPrinterSettings : PrinterSettings
    {
        /// <summary>
        /// Credentials (user name/password)
        /// </summary>
        public Credentials Credentials { get; set; }

        /// <summary>
        /// Authenticate using the provided credentials
        /// </summary>
        public bool Authenticate { get; set; }

        /// <summary>
        /// The host
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// The SMTP port
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// Try to enable SSL/TLS encryption.
        /// </summary>
        public bool EnableSsl { get; set; }

        /// <summary>
        /// Server certificate validation
        /// </summary>
        public bool ValidateServerCertificate { get; set; }

        /// <summary>
        /// Check for certificate revocation
        /// </summary>
        public bool CheckCertificateRevocation { get; set; }

        /// <summary>
        /// The timeout
        /// </summary>
        public int Timeout { get; set; }

        /// <summary>
        /// The sender address and display name, and the subject and body text of the outgoing
        /// message.
        /// </summary>
        public string AddressFrom { get; set; }

        public string DisplayName { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }
    }
}
