using System.Net.Http;
using System.Text;
using CyroRex.mPOS.API.Infrastructure.Authentication.NWS2;
using Xunit;

namespace CyroRex.Portos.Tests
{
    public class Nws2SignatureTests
    {
        private static HttpRequestMessage Request() =>
            new HttpRequestMessage(HttpMethod.Post, "http://localhost:5000/api/v1/tickets?page=1")
            {
                Content = new StringContent("{\"total\":12.5}", Encoding.UTF8, "application/json")
            };

        [Fact]
        public async Task SignedRequestValidatesOnlyWithTheSameSecretAndBody()
        {
            var signer = new NWS2SignerForAuthorizationHeader();
            var request = Request();
            // Signing sets the Authorization header, which CanValidateSignature and the
            // validations below read back.
            await signer.SignRequestAsync(request, "client-1", "secret-1", "nonce-1");

            Assert.True(signer.CanValidateSignature(request.Headers.Authorization));
            await signer.ValidateSignatureAsync(request, "secret-1");
            // The same signed request fails under another secret.
            await Assert.ThrowsAsync<InvalidOperationException>(() => signer.ValidateSignatureAsync(request, "secret-2"));

            var tampered = Request();
            tampered.Content = new StringContent("{\"total\":99}", Encoding.UTF8, "application/json");
            // The tampered request carries the original headers, signature included, so only the
            // body differs. Validation must then fail.
            foreach (var header in request.Headers)
            {
                tampered.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            await Assert.ThrowsAsync<InvalidOperationException>(() => signer.ValidateSignatureAsync(tampered, "secret-1"));
        }
    }
}
