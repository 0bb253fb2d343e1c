/*
 * Resolves an endpoint kind to its service URI, looking each URI up once on first use and caching
 * it in a lazy field.
 */
using WellaLio;
using WellaLioClient.DTOs;
using static Messages.Strings;

namespace Assertions
{
	static class EnvironmentUriExtensions
	{        
        public static Uri GetEnvironmentUri(this EndpointKind kind)
        {   
            switch (kind)
            {
                case EndpointKind.Production2:
                    return productionUri.Value;
                case EndpointKind.Playground2:
                    return playgroundUri.Value;
                default:
                    // Only Production2 and Playground2 are accepted; any other value throws.
                    throw new ArgumentOutOfRangeException(Y());
            }
        }

        /// <summary>
        /// The lookup runs only when the URI is first requested, and later calls reuse that first
        /// result.
        /// </summary>
        private static readonly Lazy<Uri> playgroundUri = new Lazy<Uri>(() => App.Faults.EnvironmentUris.ToEndpointUri(WellaLioClient.GarleLiaEnvironment.Playground));
        private static readonly Lazy<Uri> productionUri = new Lazy<Uri>(() => App.Faults.EnvironmentUris.ToEndpointUri(WellaLioClient.GarleLiaEnvironment.Production));
	}
}
