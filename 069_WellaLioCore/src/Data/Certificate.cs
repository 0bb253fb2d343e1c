/*
 * Wraps an X.509 certificate that must have a private key, a cash register code and a DIC, and
 * signs messages with it. Each byte-array constructor first loads the bytes through Create into an
 * exportable X509Certificate2. It then runs the same checks as the X509Certificate2 constructor,
 * which also keeps the PFX export as RawData. The copy constructor reuses values that were already
 * checked, and DeepClone goes through it.
 */
using WellaLio.Core.Exceptions;
using WellaLio.Core.Extensions;
using WellaLio.Core.Helpers;
using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace WellaLio.Core.Data {
	public sealed class Certificate : IDeepCloneable<Certificate> {
		private readonly CertificateAlias _alias;
		private readonly X509Certificate2 _certificate;
		private readonly IReadOnlyList<byte> _rawData;
		private readonly ORPCode _cashRegisterCode;


		public Certificate(Certificate certificate) {
			if (certificate == null)
				throw new ArgumentNullException(nameof(certificate));

			// Nothing is checked again here, because the source passed the checks when it was
			// built. RawData goes into a new read-only collection, and a new X509Certificate2 is
			// built from the source's one.
			_rawData = certificate.RawData.ToReadOnlyCollection();
			_certificate = new X509Certificate2(certificate.X509Certificate2);
			_alias = certificate.Alias;
			_cashRegisterCode = certificate.CashRegisterCode;
		}
		public Certificate(CertificateAlias alias, byte[] rawData) : this(alias, Create(rawData)) { }
		public Certificate(CertificateAlias alias, byte[] rawData, string password) : this(alias, Create(rawData, password)) { }
		public Certificate(CertificateAlias alias, byte[] rawData, SecureString password) : this(alias, Create(rawData, password)) { }
		public Certificate(CertificateAlias alias, X509Certificate2 certificate) {
			if (certificate == null)
				throw new ArgumentNullException(nameof(certificate));
			// The checks run in this order, so a certificate that lacks both a private key and a
			// cash register code reports the missing key.
			if (certificate.HasPrivateKey == false)
				throw new CertificateException(Resources.Messages.Exception_Certificate_Constructor_PrivateKeyRequired);

			if (certificate.TryGetCashRegisterCode(out var codeRegister) == false)
				throw new CertificateException(Resources.Messages.Exception_Certificate_Constructor_CCRCRequired);
			if (certificate.HasDIC() == false)
				throw new CertificateException(Resources.Messages.Exception_Certificate_Constructor_DicRequired);

			// This PFX export is what Export later passes to SigningCertificate. Exporting needs
			// an exportable key, which the byte-array constructors ask for through Create.
			_rawData = certificate.Export(X509ContentType.Pfx).ToReadOnlyCollection();
			_certificate = certificate;
			_alias = alias ?? throw new ArgumentNullException(nameof(alias));
			_cashRegisterCode = codeRegister;
		}


		#region Properties

		public CertificateAlias Alias {
			get { return _alias; }
		}
		public X509Certificate2 X509Certificate2 {
			get { return _certificate; }
		}
		public IReadOnlyList<byte> RawData {
			get { return _rawData; }
		}
		public ORPCode CashRegisterCode {
			get { return _cashRegisterCode; }
		}
		/// <summary>
		/// The DIC of the subject (the constructor has checked that the certificate holds one).
		/// </summary>
		public TaxNumber DIC {
			get { return _certificate.GetDIC(); }
		}
		#endregion

		/// <summary>
		/// Delegates to CryptoHelper with this certificate; the constructor checks guarantee it has
		/// a private key.
		/// </summary>
		internal byte[] Sign(byte[] message) {
			return CryptoHelper.CreateRSAPKCS1SHA256Signature(X509Certificate2, message);
		}
		/// <summary>
		/// The signing certificate the registration client signs with, read from the PFX data
		/// (private key included).
		/// </summary>
		internal global::VatRates.SigningCertificate Export() {
			// Copies _rawData into a new array on each call.
			return new global::VatRates.SigningCertificate(System.Linq.Enumerable.ToArray(_rawData));
		}
		public bool IsValid(DateTimeOffset now) {
			return X509Certificate2.IsValid(now);
		}
		public bool IsExpired(DateTimeOffset now) {
			return X509Certificate2.IsExpired(now);
		}


		#region Static Members

		private static X509Certificate2 Create(byte[] data) {
			return Create(data, String.Empty);
		}
		private static X509Certificate2 Create(byte[] data, string password) {
			// The SecureString is disposed when this returns; by then the X509Certificate2
			// constructor has already read it.
			using (var securePassword = SecureStringHelper.ToSecureString(password))
				return Create(data, securePassword);
		}
		private static X509Certificate2 Create(byte[] data, SecureString securePassword) {
			try {
				// Exportable is needed so the constructor's later PFX export can include the
				// private key.
				return new X509Certificate2(data, securePassword, X509KeyStorageFlags.Exportable);
			}
			catch (CryptographicException e) {
				// Load failures, such as a wrong password or malformed data, become a
				// CertificateException with the original exception kept as the inner exception.
				throw new CertificateException(Resources.Messages.Exception_Certificate_CreateFromRawData_CertificateErrorExceptionMessage, e);
			}
		}
		#endregion

		/// <summary>
		/// Goes through the copy constructor, so no validation runs again.
		/// </summary>
		public Certificate DeepClone() {
			return new Certificate(this);
		}
		object IDeepCloneable.DeepClone() {
			return DeepClone();
		}
	}
}
