namespace WellaLio.Core.Data {
	/// <summary>
	/// Registration context data
	/// </summary>
	public abstract class RegistrationData {
		/// <summary>
		/// CashRegisterCode
		/// </summary>
		public abstract ORPCode CashRegisterCode { get; }
	}
}
