namespace WellaLio.Core.Data {
	/// <summary>
	/// Represents exchange of request and response data between GarleLia client and brane2.
	/// </summary>
	/// <typeparam name="TRegistrationRequest">The type of <see cref="RegistrationRequest"/>.</typeparam>
	/// <typeparam name="TRegistrationResponse">The type of <see cref="RegistrationResponse"/>.</typeparam>
	public abstract class RegistrationExchange<TRegistrationRequest, TRegistrationResponse> :
		RegistrationExchange<TRegistrationRequest>
		where TRegistrationRequest : RegistrationRequest
		where TRegistrationResponse : RegistrationResponse
	{
		/// <summary>
		/// Represents brane2 server response to the <see cref="RegistrationExchange{TRegistrationRequest}.Request"/>.
		/// </summary>
		public new TRegistrationResponse Response => (TRegistrationResponse)base.Response;

		/// <summary>
		/// Constructs a new instance of <see cref="RegistrationExchange{TRegistrationRequest, TRegistrationResponse}"/>.
		/// </summary>
		/// <param name="request">A request to store.</param>
		protected RegistrationExchange(TRegistrationRequest request) : this(request, (TRegistrationResponse)null) { }

		/// <summary>
		/// Constructs a new instance of <see cref="RegistrationExchange{TRegistrationRequest, TRegistrationResponse}"/>.
		/// </summary>
		/// <param name="request">A request to store.</param>
		/// <param name="response">A response to store.</param>
		protected RegistrationExchange(TRegistrationRequest request, TRegistrationResponse response) : base(request, response) { }
	}
}
