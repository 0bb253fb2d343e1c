namespace WellaLio.Core.Data {
	/// <summary>
	/// Contains actual response from the brane2.
	/// </summary>
	public abstract class RegistrationResponse<TResult> : RegistrationResponse where TResult : RegistrationResult {
		/// <summary>
		/// Processing result details for a successfully processed request.
		/// </summary>
		public new TResult Result => (TResult)base.Result;

		/// <summary>
		/// Constructs a new instance of <see cref="RegistrationResponse{TResult}"/>.
		/// </summary>
		/// <param name="result">Registration result.</param>
		protected RegistrationResponse(TResult result) : base(result: result) { }

		/// <summary>
		/// Constructs a new instance of <see cref="RegistrationResponse{TResult}"/>.
		/// </summary>
		/// <param name="error">GarleLia error.</param>
		protected RegistrationResponse(GarleLiaError error) : base(error: error) { }
	}
}
