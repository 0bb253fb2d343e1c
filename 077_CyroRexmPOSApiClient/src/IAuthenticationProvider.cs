/*
 * Contract for components that add credentials to an outgoing HTTP request.
 */
using System.Net.Http;

namespace CyroRex.mPOS.ApiClient
{
    public interface IAuthenticationProvider
    {
        void Authenticate(HttpRequestMessage request);
    }
}
