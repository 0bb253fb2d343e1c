/*
 * Reads and writes the endpoint stored in the request's IEndpointFeature, falling back to a
 * private feature class when no feature is present.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;

namespace WellaLio.API;

internal static class EndpointHttpContextExtensions
{
    private class EndpointFeature : IEndpointFeature
    {
        public Endpoint? Endpoint { get; set; }
    }

    public static Endpoint? GetEndpoint(this HttpContext context)
    {
        if (context is null)
            throw new ArgumentNullException(nameof(context));

        return context.Features.Get<IEndpointFeature>()?.Endpoint;
    }

    public static void SetEndpoint(this HttpContext context, Endpoint? endpoint)
    {
        if (context is null)
            throw new ArgumentNullException(nameof(context));

        IEndpointFeature? endpointFeature = context.Features.Get<IEndpointFeature>();
        // A non-null endpoint installs the private feature if needed before storing it.
        if (endpoint is not null)
        {
            if (endpointFeature is null)
            {
                endpointFeature = new EndpointFeature();
                context.Features.Set(endpointFeature);
            }

            endpointFeature.Endpoint = endpoint;
        }
        else
        {
            // Clearing an endpoint never creates a feature. With none present there is nothing to
            // clear.
            if (endpointFeature is null)
                return;

            endpointFeature.Endpoint = null;
        }
    }
}
