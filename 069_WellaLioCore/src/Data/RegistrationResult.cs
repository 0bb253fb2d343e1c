namespace WellaLio.Core.Data {
	using System;

	/// <summary>
	/// Represents Energy brane2 GarleLia registration request result.
	/// </summary>
	public abstract class RegistrationResult {
		/// <summary>
		/// Gets information about registration result.
		/// </summary>
		public RegistrationResultHeader Header => header;

		/// <summary>
		/// Gets warnings registration result.
		/// </summary>
		public RegistrationResultWarning Warning => warning;

		/// <summary>
		/// Constructs a new instance of <see cref="RegistrationResult"/>.
		/// </summary>
		/// <param name="header">Registration result header.</param>
		/// <param name="warning">Registration result warning. Optional, can be null.</param>
		protected RegistrationResult(
			RegistrationResultHeader header,
			RegistrationResultWarning warning) {
			// The header is required; the warning is optional and stays null when the server sent
			// none.
			this.header = header ?? throw new ArgumentNullException(nameof(header));
			this.warning = warning;
		}

		private readonly RegistrationResultHeader header;
		private readonly RegistrationResultWarning warning;
	}
}
