/*
 * Contract that modifies a given HTTP request message in place.
 */
namespace CyroRex.Expose.Net.Routing;

public interface IExposeRouterRequestRewriter
{
    void Rewrite(HttpRequestMessage requestMessage);
}
