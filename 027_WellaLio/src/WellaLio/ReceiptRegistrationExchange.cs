namespace WellaLio;

using WellaLio.Responses;

/// <summary>
/// Represents a receipt registration exchange including request and response.
/// </summary>
public sealed class ReceiptRegistrationExchange : RegistrationExchange<ReceiptRegistrationRequest, ReceiptRegistrationResponse>
{
	/// <summary>
	/// Creates a new instance having request value.
	/// </summary>
	/// <param name="request">Receipt registration request to garleLia server.</param>
	public ReceiptRegistrationExchange(ReceiptRegistrationRequest request) : base(request)
	{ }
	/// <summary>
	/// Creates a new instance having request and response values.
	/// </summary>
	/// <param name="request">Receipt registration request to garleLia server.</param>
	/// <param name="response">Receipt registration response from garleLia server.</param>
	public ReceiptRegistrationExchange(ReceiptRegistrationRequest request, ReceiptRegistrationResponse response) : base(request, response)
	{ }
}
