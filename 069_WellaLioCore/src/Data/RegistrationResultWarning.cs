namespace WellaLio.Core.Data {
	/// <summary>
	/// Contains brane2 warning details.
	/// </summary>
	public sealed class RegistrationResultWarning {
		/// <summary>
		/// Gets warning code.
		/// </summary>
		public int Code => code;

		/// <summary>
		/// Gets warning message.
		/// </summary>
		public string Message => message;

		/// <summary>
		/// Constructs a new instance of <see cref="RegistrationResultWarning"/>.
		/// </summary>
		/// <param name="code">Warning code.</param>
		/// <param name="message">Warning message.</param>
		public RegistrationResultWarning(int code, string message) {
			// Code and message are stored unchecked; the message may be null or empty.
			this.code = code;
			this.message = message;
		}

		private readonly int code;
		private readonly string message;
	}
}
