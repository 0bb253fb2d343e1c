namespace WellaLio.Core.Data {
	using System;

	/// <summary>
	/// Contains actual response from the brane2.
	/// </summary>
	public abstract class RegistrationResponse {
		/// <summary>
		/// Information for an exception if brane2 was unable to process the request.
		/// </summary>
		public GarleLiaError Error => error;

		/// <summary>
		/// Processing result details for a successfully processed request.
		/// </summary>
		public RegistrationResult Result => result;

		/// <summary>
		/// Gets a value indicating if request has been successfull.
		/// </summary>
		public bool IsSuccessful => Error == null;

		/// <summary>
		/// Constructs a new instance of <see cref="RegistrationResponse"/>.
		/// </summary>
		/// <param name="result">Registration result.</param>
		protected RegistrationResponse(RegistrationResult result) {
			// A response holds exactly one of result or error; each constructor requires its
			// argument, so IsSuccessful is true only when built from a result.
			this.result = result ?? throw new ArgumentNullException(nameof(result));
		}

		/// <summary>
		/// Constructs a new instance of <see cref="RegistrationResponse"/>.
		/// </summary>
		/// <param name="error">GarleLia error.</param>
		protected RegistrationResponse(GarleLiaError error) {
			// Building from an error leaves Result null, so callers must check IsSuccessful before
			// reading Result.
			this.error = error ?? throw new ArgumentNullException(nameof(error));
		}

		private readonly RegistrationResult result;
		private readonly GarleLiaError error;
	}
}
