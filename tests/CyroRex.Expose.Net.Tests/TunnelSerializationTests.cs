using System.Net;
using System.Net.Http;
using System.Text;
using CyroRex.Expose.Net.Organizations;
using CyroRex.Expose.Net.Proxy;
using CyroRex.Expose.Net.Tunneling;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CyroRex.Expose.Net.Tests;

public class TunnelSerializationTests
{
    [Fact]
    public void A_begin_proxy_line_from_the_server_becomes_the_request_for_the_shared_service()
    {
        // One line of the long-polling stream, as the server writes it.
        var line = new JObject
        {
            ["Name"] = "bp2",
            ["Payload"] = new JObject
            {
                ["Subdomain"] = "demo",
                ["Id"] = "00042-6f2c1c1e-6d0b-4a59-9a57-8d2bd0d0c001",
                ["SharedUrl"] = "http://127.0.0.1:5000",
                ["Secret"] = "s3cret",
                ["Request"] = new JObject
                {
                    ["Method"] = "POST",
                    ["Scheme"] = "http",
                    ["Host"] = "demo.localhost",
                    ["Port"] = 5380,
                    ["Path"] = "/api/items",
                    ["QueryString"] = "?page=2",
                    ["Version"] = "1.1",
                    ["Headers"] = new JArray(
                        new JObject { ["Name"] = "Content-Type", ["Value"] = "application/json" },
                        new JObject { ["Name"] = "X-Trace", ["Value"] = "abc" }),
                    ["Body"] = Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"a\":1}")),
                },
            },
        }.ToString(Formatting.None);

        var message = new JsonSerializer().Deserialize<TunnelEndpointMessage>(new JsonTextReader(new StringReader(line)));

        var begin = Assert.IsType<TunnelEndpointBeginProxy2EndpointMessage>(message);
        Assert.Equal(new ProxyRequestId(42, Guid.Parse("6f2c1c1e-6d0b-4a59-9a57-8d2bd0d0c001")), begin.Payload.Id);
        Assert.Equal("demo", (string)begin.Payload.Subdomain);

        // Scheme, host, port, path and query string are joined into one request URI.
        var requestMessage = begin.Payload.Request.ToHttpRequestMessage();
        Assert.Equal(HttpMethod.Post, requestMessage.Method);
        Assert.Equal("http://demo.localhost:5380/api/items?page=2", requestMessage.RequestUri!.ToString());
        Assert.Equal("abc", requestMessage.Headers.GetValues("X-Trace").Single());
        // Content headers go on the content, not on the message.
        Assert.Equal("application/json", requestMessage.Content!.Headers.ContentType!.MediaType);
        Assert.Equal("{\"a\":1}", requestMessage.Content.ReadAsStringAsync().Result);
    }

    [Fact]
    public async Task The_service_response_travels_back_with_every_header_value_and_a_base64_body()
    {
        var responseMessage = new HttpResponseMessage(HttpStatusCode.Created)
        {
            Content = new StringContent("pong", Encoding.UTF8, "text/plain"),
        };
        // A header with two values must travel as two separate name/value entries.
        responseMessage.Headers.Add("X-Multi", new[] { "1", "2" });

        var response = await HttpResponse.CreateAsync(responseMessage);
        var complete = new CompleteProxyRequestDto
        {
            Subdomain = "demo",
            RequestId = new ProxyRequestId(7, Guid.Empty),
            Response = response,
            Secret = "s3cret",
        };

        var settings = new JsonSerializerSettings().ConfigureApiDefaults();
        var json = JObject.Parse(JsonConvert.SerializeObject(complete, settings));

        // Sequence number 7 is written zero-padded to five digits, followed by the GUID.
        Assert.Equal("00007-00000000-0000-0000-0000-000000000000", json["RequestId"]!.ToString());
        Assert.Equal(201, json["Response"]!["StatusCode"]!.Value<int>());
        // "pong" encoded as UTF-8 is "cG9uZw==" in base64.
        Assert.Equal("cG9uZw==", json["Response"]!["Body"]!.ToString());
        Assert.Equal(new[] { "1", "2" }, json["Response"]!["Headers"]!.Where(h => h["Name"]!.ToString() == "X-Multi").Select(h => h["Value"]!.ToString()));

        var back = JsonConvert.DeserializeObject<CompleteProxyRequestDto>(json.ToString(), settings)!;
        Assert.Equal("pong", Encoding.UTF8.GetString(back.Response.Body.Span));
        // StringContent appends a charset to the media type, so only the prefix is compared.
        Assert.Contains(back.Response.Headers, h => h.Name == "Content-Type" && h.Value.StartsWith("text/plain"));
    }

    [Fact]
    public void A_begin_proxy_failure_and_an_organization_without_country_are_read_back_as_written()
    {
        var settings = new JsonSerializerSettings().ConfigureApiDefaults();

        // The value is read back as the base type, so the written JSON must identify the subclass.
        var reason = JsonConvert.DeserializeObject<ProxyFailureReason>(JsonConvert.SerializeObject(new BeginProxyEndpointFailureReason("refused"), settings), settings);
        Assert.Equal("refused", Assert.IsType<BeginProxyEndpointFailureReason>(reason).Message);

        var organization = JsonConvert.DeserializeObject<OrganizationDto>(JsonConvert.SerializeObject(new OrganizationDto { Name = "Shop" }, settings), settings)!;
        Assert.Equal("Shop", organization.Name);
        // A country that was never set reads back as its default value.
        Assert.Equal(default, organization.Country);
    }
}
