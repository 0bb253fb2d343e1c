using System.Net;
using System.Net.Http;
using CyroRex.Expose.Net.Problems;
using CyroRex.Expose.Net.RateLimiting;
using CyroRex.Expose.Net.Tunneling;
using Newtonsoft.Json;
using Xunit;

namespace CyroRex.Expose.Net.Tests;

public class ProblemAndMeasureTests
{
    [Fact]
    public void A_problem_is_read_back_as_the_subclass_its_error_code_names()
    {
        // These settings carry the converter that picks the problem subclass from errorCode.
        var settings = new JsonSerializerSettings().ConfigureApiDefaults();

        var problem = JsonConvert.DeserializeObject<ExposeProblemDetails>(
            "{\"title\":\"Tunnel not found\",\"status\":502,\"errorCode\":\"proxy.tunnelNotFound\",\"subdomainName\":\"demo\"}", settings);
        Assert.Equal("demo", (string)Assert.IsType<TunnelNotFoundProblemDetails>(problem).SubdomainName!);

        // A code this client does not know still reads, as the base type.
        var unknown = JsonConvert.DeserializeObject<ExposeProblemDetails>(
            "{\"title\":\"t\",\"status\":500,\"errorCode\":\"system.newCode\"}", settings);
        Assert.Equal(ExposeError.Unspecified, Assert.IsType<ExposeProblemDetails>(unknown).Error);
    }

    [Fact]
    public async Task A_response_measure_counts_its_body()
    {
        var response = await HttpResponse.CreateAsync(new HttpResponseMessage(HttpStatusCode.OK)
        {
            Content = new ByteArrayContent(new byte[2048]),
        });

        // The measure counts more than the body bytes, so it must exceed 2048, not equal it.
        Assert.True(RateLimitMeasurableHelper.GetSize(response) > 2048);
    }
}
