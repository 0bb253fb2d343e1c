namespace WellaLio.Core.Data {
	using System;

	/// <summary>
	/// Represents a cash register storage capacity usage.
	/// </summary>
	public sealed class StorageCapacity {
		/// <summary>
		/// Bytes used.
		/// </summary>
		public long Used => used;

		/// <summary>
		/// Total bytes available for use.
		/// </summary>
		public long Total => total;

		/// <summary>
		/// Constructs a new instance of <see cref="StorageCapacity"/>.
		/// </summary>
		/// <param name="used">Bytes used.</param>
		/// <param name="total">Total bytes available for use.</param>
		/// <exception cref="ArgumentOutOfRangeException">The <paramref name="used"/> parameter cannot be negative.</exception>
		/// <exception cref="ArgumentOutOfRangeException">The <paramref name="total"/> parameter must be positive.</exception>
		public StorageCapacity(long used, long total) {
			// Zero used bytes is allowed, as on an empty storage.
			if (used < 0) {
				throw new ArgumentOutOfRangeException(nameof(used));
			}
			// Total must be positive, so a ratio of used to total never divides by zero. Used is
			// not checked against total.
			if (total <= 0) {
				throw new ArgumentOutOfRangeException(nameof(total));
			}

			this.used = used;
			this.total = total;
		}

		private readonly long used;
		private readonly long total;
	}
}
