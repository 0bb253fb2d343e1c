using WellaLio.Configuration;
using WellaLio.Core.Data;

namespace App.Printing;

/// <summary>The SMTP server, sender and default message of the e-mail printer.</summary>
internal sealed class SmtpSettings
{
	/// <summary>
	/// Init-only: the settings are fixed once they are built. Host and AddressFrom are not checked
	/// for null.
	/// </summary>
	public string Host { get; init; }

	public int Port { get; init; }

	public bool EnableSsl { get; init; }

	public bool ValidateServerCertificate { get; init; }

	public bool CheckCertificateRevocation { get; init; }

	public TimeSpan Timeout { get; init; }

	public bool Authenticate { get; init; }

	public Credentials? Credentials { get; init; }

	public string AddressFrom { get; init; }

	public string? DisplayName { get; init; }

	public string? Subject { get; init; }

	public string? Body { get; init; }

	/// <summary>The configured timeout is in milliseconds.</summary>
	public static SmtpSettings FromConfiguration(EmailPrinterConfiguration configuration)
	{
		if (configuration == null)
			throw new ArgumentNullException(nameof(configuration));
		// Values are copied without checks. Only the timeout is converted: a configured 30000
		// gives a Timeout of 30 seconds.
		return new SmtpSettings
		{
			Host = configuration.Host,
			Port = configuration.Port,
			EnableSsl = configuration.EnableSsl,
			ValidateServerCertificate = configuration.ValidateServerCertificate,
			CheckCertificateRevocation = configuration.CheckCertificateRevocation,
			Timeout = TimeSpan.FromMilliseconds(configuration.Timeout),
			Authenticate = configuration.Authenticate,
			Credentials = configuration.Credentials,
			AddressFrom = configuration.AddressFrom,
			DisplayName = configuration.DisplayName,
			Subject = configuration.Subject,
			Body = configuration.Body,
		};
	}
}
