/*
 * Pairs a user name with an optional password kept as a SecureString that this instance owns. Each
 * constructor stores its own copy of a given password, so disposing this instance and disposing
 * the caller's original don't affect each other. DeepClone likewise gives a copy that can be
 * disposed on its own.
 */
using WellaLio.Core.Helpers;
using System;
using System.Security;

namespace WellaLio.Core.Data {
	public sealed class Credentials : IDeepCloneable<Credentials>, IDisposable {
		private readonly string _userName;
		private readonly SecureString _password;
		private bool _isDisposed;


		public Credentials(string userName, string password) {
			_userName = userName;
			// A null password is kept as null.
			_password = ToSecureStringOrNull(password);
		}
		public Credentials(string userName, SecureString password) {
			_userName = userName;
			_password = password?.Copy();
		}
		public Credentials(Credentials credentials) {
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));

			_userName = credentials.UserName;
			_password = credentials.Password?.Copy();
		}


		#region Properties

		public string UserName {
			get { return _userName; }
		}
		public SecureString Password {
			get { return _password; }
		}
		#endregion

		public Credentials DeepClone() {
			return new Credentials(this);
		}
		object IDeepCloneable.DeepClone() {
			return DeepClone();
		}


		#region IDisposable members

		/// <summary>
		/// Runs only once; later calls do nothing.
		/// </summary>
		private void Dispose(bool disposing) {
			if (_isDisposed == false) {
				if (disposing)
					Password?.Dispose();

				_isDisposed = true;
			}
		}
		public void Dispose() {
			Dispose(true);
		}
		#endregion

		private static SecureString ToSecureStringOrNull(string value) {
			if (value == null)
				return null;

			return SecureStringHelper.FromString(value);
		}
	}
}
