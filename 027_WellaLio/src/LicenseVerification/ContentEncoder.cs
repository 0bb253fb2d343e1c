using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace LicenseVerification;

/// <summary>
/// Encodes requests to the licence service as JSON bodies, sends them and decodes the JSON answers; an answer
/// that is not a success status is an error.
/// </summary>
internal abstract class ContentEncoder
{
    protected static HttpContent BuildFormMessage<T>(T request)
        => new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

    protected static async Task<HttpResponseMessage> ExecuteAsync(HttpClient client, HttpRequestMessage request, CancellationToken cancellationToken)
    {
        HttpResponseMessage response = await client.SendAsync(request, cancellationToken).ConfigureAwait(false);
        try
        {
            response.EnsureSuccessStatusCode();
        }
        catch
        {
            response.Dispose();
            throw;
        }

        return response;
    }

    protected static async Task<T> ConvertFromAsync<T>(HttpResponseMessage response)
    {
        using (response)
        {
            string content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return JsonConvert.DeserializeObject<T>(content)
                ?? throw new JsonSerializationException("The licence service answered with an empty body.");
        }
    }
}
