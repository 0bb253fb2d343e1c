/*
 * Maps each GarleLiaEnvironment value to its service endpoint URI, parsing both endpoints from
 * StringTable on first use and caching them for all later calls.
 */
using WellaLioClient;
using Text;
using System;

namespace App.Faults
{
    internal static class EnvironmentUris
    {
        /// <summary>
        /// Built on the first Value access, not when the type loads.
        /// </summary>
        private static readonly Lazy<Uri> PlaygroundEndpoint = new Lazy<Uri>(() => new Uri(StringTable.GetString126()));
        private static readonly Lazy<Uri> ProductionEndpoint = new Lazy<Uri>(() => new Uri(StringTable.GetString127()));

        public static Uri ToEndpointUri(this GarleLiaEnvironment environment)
        {
            switch (environment)
            {
                case GarleLiaEnvironment.Production:
                    return ProductionEndpoint.Value;

                case GarleLiaEnvironment.Playground:
                    return PlaygroundEndpoint.Value;

                // Any value other than Production and Playground throws, including an undefined
                // integer cast to the enum.
                default:
                    throw new ArgumentOutOfRangeException(nameof(environment));
            }
        }
    }
}
