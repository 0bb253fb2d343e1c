namespace WellaLio.Core.Data {
	using System;

	/// <summary>
	/// Represents a cash registrer storage product.
	/// </summary>
	public sealed class StorageProductInfo {
		/// <summary>
		/// Storage product vendor name.
		/// </summary>
		public string VendorName => vendorName;

		/// <summary>
		/// Storage product name identifier.
		/// </summary>
		public string Name => name;

		/// <summary>
		/// Storage version.
		/// </summary>
		public string Version => version;

		/// <summary>
		/// Storage unique serial number.
		/// </summary>
		public string SerialNumber => serialNumber;

		/// <summary>
		/// Constructs a new instance of <see cref="StorageProductInfo"/>.
		/// </summary>
		/// <param name="vendorName">Storage product vendor name.</param>
		/// <param name="name">Storage product name identifier.</param>
		/// <param name="version">Storage version.</param>
		/// <param name="serialNumber">Storage unique serial number.</param>
		/// <exception cref="ArgumentException"><paramref name="vendorName"/> cannot be null or empty.</exception>
		/// <exception cref="ArgumentException"><paramref name="name"/> cannot be null or empty.</exception>
		/// <exception cref="ArgumentException"><paramref name="version"/> cannot be null or empty.</exception>
		/// <exception cref="ArgumentException"><paramref name="serialNumber"/> cannot be null or empty.</exception>
		public StorageProductInfo(string vendorName, string name, string version, string serialNumber) {
			// Each field is checked and assigned in turn, so the first empty argument in parameter
			// order is the one reported.
			if (string.IsNullOrEmpty(vendorName)) {
				throw new ArgumentException(nameof(vendorName), nameof(vendorName));
			}
			this.vendorName = vendorName;

			if (string.IsNullOrEmpty(name)) {
				throw new ArgumentException(nameof(name), nameof(name));
			}
			this.name = name;

			if (string.IsNullOrEmpty(version)) {
				throw new ArgumentException(nameof(version), nameof(version));
			}
			this.version = version;

			if (string.IsNullOrEmpty(serialNumber)) {
				throw new ArgumentException(nameof(serialNumber), nameof(serialNumber));
			}
			this.serialNumber = serialNumber;
		}

		/// <summary>
		/// A null info converts to a null ProductId; only name and version carry over, not vendor
		/// or serial number.
		/// </summary>
		public static implicit operator ProductId(StorageProductInfo info) {
			if (info == null) return null;

			return new ProductId(info.Name, info.Version);
		}

		private readonly string vendorName;
		private readonly string name;
		private readonly string version;
		private readonly string serialNumber;
	}
}
