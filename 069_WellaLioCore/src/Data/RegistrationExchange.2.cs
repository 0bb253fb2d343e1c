namespace WellaLio.Core.Data {
	/// <summary>
	/// Represents exchange of request and response data between GarleLia client and brane2.
	/// </summary>
	/// <typeparam name="TRegistrationRequest">The type of <see cref="RegistrationRequest"/>.</typeparam>
	public abstract class RegistrationExchange<TRegistrationRequest> :
		RegistrationExchange
		where TRegistrationRequest : RegistrationRequest
	{
		/// <summary>
		/// Represents GarleLia client request.
		/// </summary>
		public new TRegistrationRequest Request => (TRegistrationRequest)base.Request;

		/// <summary>
		/// Constructs a new instance of <see cref="RegistrationExchange{TRegistrationRequest}"/>.
		/// </summary>
		/// <param name="request">A request to store.</param>
		protected RegistrationExchange(TRegistrationRequest request) : this(request, response: null) { }

		/// <summary>
		/// Constructs a new instance of <see cref="RegistrationExchange{TRegistrationRequest}"/>.
		/// </summary>
		/// <param name="request">A request to store.</param>
		/// <param name="response">A response to store.</param>
		protected RegistrationExchange(TRegistrationRequest request, RegistrationResponse response) : base(request, response) { }
	}
}
