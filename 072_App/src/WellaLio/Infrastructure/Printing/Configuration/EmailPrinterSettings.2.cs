using WellaLio.Core.Data;

namespace WellaLio.Infrastructure.Printing.Configuration
{
    /// <summary>
    /// Represents options for email printing.
    /// </summary>
    public sealed class EmailPrinterSettings : PrinterSettings
    {
        /// <summary>
        /// Non-nullable but not set by a constructor, so it stays null until configuration assigns
        /// it.
        /// </summary>
        private Credentials _credentials = null!;
        /// <summary>
        /// When false, the credentials are not needed for sending.
        /// </summary>
        private bool _authenticate;
        /// <summary>
        /// Must be assigned before use; it defaults to null despite its non-nullable type.
        /// </summary>
        private string _host = null!;
        private int _port;
        private bool _enableSsl;
        /// <summary>
        /// Turning this off accepts invalid server certificates without reporting an error.
        /// </summary>
        private bool _validateServerCertificate;
        private bool _checkCertificateRevocation;
        /// <summary>
        /// No unit is fixed here; zero is the default when it is not configured.
        /// </summary>
        private int _timeout;
        private string? _addressFrom;
        private string? _displayName;
        private string? _subject;
        private string? _body;

        /// <summary>
        /// Gets or sets the credentials to use to log in to the SMTP server.
        /// </summary>
        public Credentials Credentials
        {
            get => _credentials;
            set => _credentials = value;
        }

        /// <summary>
        /// Gets or sets whether to log in to the SMTP server, and optionally should log in.
        /// </summary>
        public bool Authenticate
        {
            get => _authenticate;
            set => _authenticate = value;
        }

        /// <summary>
        /// Gets or sets the host name used to connect to the SMTP server.
        /// </summary>
        public string Host
        {
            get => _host;
            set => _host = value;
        }

        /// <summary>
        /// Gets or sets the port used to connect to the SMTP server.
        /// </summary>
        public int Port
        {
            get => _port;
            set => _port = value;
        }

        /// <summary>
        /// Gets or sets whether SSL is used to connect to the SMTP server.
        /// </summary>
        public bool EnableSsl
        {
            get => _enableSsl;
            set => _enableSsl = value;
        }

        /// <summary>
        /// Gets or sets whether invalid SSL server certificate is reported as an error.
        /// </summary>
        public bool ValidateServerCertificate
        {
            get => _validateServerCertificate;
            set => _validateServerCertificate = value;
        }

        /// <summary>
        /// Gets or sets whether SSL certificate is checked for revocation.
        /// </summary>
        public bool CheckCertificateRevocation
        {
            get => _checkCertificateRevocation;
            set => _checkCertificateRevocation = value;
        }

        /// <summary>
        /// Gets or sets how long a connection can take to connect to the SMTP server.
        /// </summary>
        public int Timeout
        {
            get => _timeout;
            set => _timeout = value;
        }

        /// <summary>
        /// Gets or sets the sender's email address.
        /// </summary>
        public string? AddressFrom
        {
            get => _addressFrom;
            set => _addressFrom = value;
        }

        /// <summary>
        /// Gets or sets the sender's display name.
        /// </summary>
        public string? DisplayName
        {
            get => _displayName;
            set => _displayName = value;
        }

        /// <summary>
        /// Gets or sets the email's subject.
        /// </summary>
        public string? Subject
        {
            get => _subject;
            set => _subject = value;
        }

        /// <summary>
        /// Gets or sets the email's body.
        /// </summary>
        public string? Body
        {
            get => _body;
            set => _body = value;
        }
    }
}
