using System.Net.Http;

namespace CyroRex.Expose.Net.Routing;

/// <summary>
/// A filter that decides whether a rule applies to a request.
/// </summary>
public interface IExposeRouterRequestFilter : IFilter<HttpRequestMessage>
{
}
