/*
 * Holds a delivery address's postal code, which must be 1 to 255 characters long; Clone goes
 * through the copy constructor.
 */
using System;

namespace WellaLio.Core.Data {
	public sealed class IdentityDeliveryAddress {
		private readonly string _postalCode;


		public IdentityDeliveryAddress(string postalCode) {
			if (postalCode == null)
				throw new ArgumentNullException(nameof(postalCode));
			// An empty string or one longer than 255 characters is rejected; a code of exactly 255
			// characters is accepted.
			if (postalCode.Length < 1 || postalCode.Length > 255)
				throw new ArgumentException(Resources.Messages.Exception_IdentityDeliveryAddress_InvalidPostaleCode, nameof(postalCode));

			_postalCode = postalCode;
		}
		public IdentityDeliveryAddress(IdentityDeliveryAddress address) {
			if (address == null)
				throw new ArgumentNullException(nameof(address));

			// No length check, because the source passed it when it was built.
			_postalCode = address.PostalCode;
		}


		#region Propreties

		public string PostalCode {
			get { return _postalCode; }
		}
		#endregion

		internal IdentityDeliveryAddress Clone() {
			return new IdentityDeliveryAddress(this);
		}
	}
}
