/*
 * Holds what is needed to load a certificate later: key store type, alias, raw bytes and an
 * optional password kept as a SecureString. ToCertificate, also reached through the implicit
 * conversion, passes the bytes and password to Certificate, which parses and checks them. The
 * instance owns its password and disposes it in Dispose, so conversion has to happen before
 * disposal.
 */
using WellaLio.Core.Extensions;
using WellaLio.Core.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;

namespace WellaLio.Core.Data {
	public sealed class CertificateData : IDisposable {
		private readonly KeyStoreType _keyStoreType;
		private readonly CertificateAlias _alias;
		private readonly IReadOnlyList<byte> _rawData;
		private readonly SecureString _securePassword;
		private bool _isDisposed;


		public CertificateData(KeyStoreType keyStoreType, CertificateAlias alias, byte[] rawData) {
			_keyStoreType = keyStoreType;
			_alias = alias ?? throw new ArgumentNullException(nameof(alias));

			if (rawData == null)
				throw new ArgumentNullException(nameof(rawData));
			// A null rawData is rejected, while the password constructors accept a null password.
			_rawData = rawData.ToReadOnlyCollection();
		}
		public CertificateData(KeyStoreType keyStoreType, CertificateAlias alias, byte[] rawData, string password)
			: this(keyStoreType, alias, rawData) {
			_securePassword = SecureStringHelper.FromString(password);
		}
		public CertificateData(KeyStoreType keyStoreType, CertificateAlias alias, byte[] rawData, SecureString password)
			: this(keyStoreType, alias, rawData) {
			// The caller's SecureString is copied, so the caller keeps its own and may dispose it;
			// a null password stays null.
			_securePassword = password?.Copy();
		}




		#region Properties

		public KeyStoreType KeyStoreType {
			get { return _keyStoreType; }
		}
		public CertificateAlias Alias {
			get { return _alias; }
		}
		public IReadOnlyList<byte> RawData {
			get { return _rawData; }
		}

		#endregion

		/// <summary>
		/// Returns the held instance, not a copy, so callers must not dispose it; Dispose does
		/// that.
		/// </summary>
		internal SecureString GetPassword() {
			return _securePassword;
		}
		internal Certificate ToCertificate() {
			var data = RawData.ToArray();
			var password = GetPassword();
			return new Certificate(Alias, data, password);
		}

		public static implicit operator Certificate(CertificateData data) {
			// A null CertificateData converts to null instead of throwing.
			return data?.ToCertificate();
		}
		private void Dispose(bool disposing) {
			if (_isDisposed == false) {
				if (disposing)
					GetPassword()?.Dispose();

				_isDisposed = true;
			}
		}
		public void Dispose() {
			Dispose(true);
		}
	}
}
