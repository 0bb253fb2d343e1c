namespace WellaLio.Core.Data {
	using System;

	/// <summary>
	/// Receipt registration request data
	/// </summary>
	public abstract class RegistrationRequestData : RegistrationData {
		/// <summary>
		/// DIC
		/// </summary>
		public abstract TaxNumber DIC { get; }

		/// <summary>
		/// CreateDate
		/// </summary>
		public abstract DateTimeOffset CreateDate { get; }
	}
}
