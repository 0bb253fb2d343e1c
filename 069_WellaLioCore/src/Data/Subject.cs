namespace WellaLio.Core.Data {
	using System;
	using WellaLio.Core.Exceptions;

	/// <summary>
	/// Represents a cash register subject.
	/// </summary>
	public sealed class Subject {
		/// <summary>
		/// Represents an identity details such as <see cref="TaxNumber"/> or <see cref="OrganizationUnit"/>.
		/// </summary>
		public Identity Identity => identity;

		/// <summary>
		/// Represents an X509Certificate2.
		/// </summary>
		public Certificate Certificate => certificate;

		/// <summary>
		/// Constructs a new instance of <see cref="Subject"/>.
		/// </summary>
		/// <param name="identity">Cash register identity.</param>
		/// <param name="certificate">Cash register certificate.</param>
		/// <exception cref="CertificateException">Thrown if the certificate is not valid.</exception>
		public Subject(Identity identity, Certificate certificate) {
			// Both parts are required before the certificate contents are compared.
			this.identity = identity ?? throw new ArgumentNullException(nameof(identity));
			this.certificate = certificate ?? throw new ArgumentNullException(nameof(certificate));

			try {
				// The certificate must carry the same DIC and cash register code as the identity;
				// otherwise the subject is rejected.
				bool isValid = Data.TaxNumber.Equals(identity.DIC, certificate.X509Certificate2.GetDIC()) && Data.ORPCode.Equals(identity.OrganizationUnit.CashRegisterCode, certificate.X509Certificate2.GetCashRegisterCode());
				if (!isValid) {
					throw new CertificateException("Identity doesn't match with X509Certificate2");
				}
			} catch (Exception exception) {
				// Every failure in the check, including the mismatch thrown just above, is
				// rewrapped here, so callers always see this message with the original as inner
				// exception.
				throw new CertificateException("Can't extract certificate details.", exception);
			}
		}

		private readonly Identity identity;
		private readonly Certificate certificate;
	}
}
