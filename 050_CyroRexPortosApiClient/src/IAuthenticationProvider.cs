/*
 * Contract for adding credentials to an outgoing HTTP request message.
 */
using System.Net.Http;

namespace CyroRex.Portos.ApiClient
{
	public interface IAuthenticationProvider
	{
		void Authenticate(HttpRequestMessage request);
	}
}
