/*
 * Checks that an HttpWebResponseAdapter built by type name around a rebuilt CustomWebResponse
 * passes the wrapped values through: plain properties come back unchanged, and the character set
 * is taken from the charset parameter of the content type.
 */
namespace WellaLio.Core.Tests;

public class HttpWebResponseAdapterTests
{
    [Theory]
    [InlineData("ContentEncoding")]
    [InlineData("Server")]
    [InlineData("Method")]
    public void AdapterOfARebuiltResponseReadsTheSameProperty(string property)
    {
        var response = Internals.New("App.Faults.CustomWebResponse");
        Internals.Set(response, "ContentEncoding", "utf-8");
        Internals.Set(response, "Server", "nginx");
        Internals.Set(response, "Method", "POST");
        var adapter = Internals.New("App.Faults.HttpWebResponseAdapter", response);

        // The same-named property is read from both objects, so each case compares against
        // whatever the wrapped response actually holds.
        Assert.Equal(response.GetType().GetProperty(property)!.GetValue(response), adapter.GetType().GetProperty(property)!.GetValue(adapter));
    }

    [Fact]
    public void AdapterOfARebuiltResponseReadsTheCharacterSetOfItsContentType()
    {
        var response = Internals.New("App.Faults.CustomWebResponse");
        Internals.Set(response, "ContentType", "text/xml; charset=utf-8");
        var adapter = Internals.New("App.Faults.HttpWebResponseAdapter", response);

        Assert.Equal("utf-8", adapter.GetType().GetProperty("CharacterSet")!.GetValue(adapter));
    }
}
