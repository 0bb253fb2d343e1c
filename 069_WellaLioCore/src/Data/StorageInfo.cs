namespace WellaLio.Core.Data {
	using System;

	/// <summary>
	/// Represents information about cash register storage.
	/// </summary>
	public sealed class StorageInfo {
		/// <summary>
		/// Gets the information about storage product version.
		/// </summary>
		public StorageProductInfo Product => product;

		/// <summary>
		/// Gets the storage capacity info.
		/// </summary>
		public StorageCapacity Capacity => capacity;

		/// <summary>
		/// Gets the value wheter the storage works in read-only mode.
		/// </summary>
		public bool IsReadOnly => isReadOnly;

		/// <summary>
		/// Constructs a new instance of <see cref="StorageInfo"/>.
		/// </summary>
		/// <param name="product">Product information.</param>
		/// <param name="capacity">Capacity information.</param>
		/// <param name="isReadOnly">Value whether the storage is in read-only mode.</param>
		public StorageInfo(StorageProductInfo product, StorageCapacity capacity, bool isReadOnly) {
			// Product and capacity are required; read-only mode is a plain flag with no link to
			// capacity.
			this.product = product ?? throw new ArgumentNullException(nameof(product));
			this.capacity = capacity ?? throw new ArgumentNullException(nameof(capacity));
			this.isReadOnly = isReadOnly;
		}

		private readonly StorageProductInfo product;
		private readonly StorageCapacity capacity;
		private readonly bool isReadOnly;
	}
}
