/*
 * Maps a GarleLiaEnvironment to its service Uri. Each Uri is parsed from the string table on first
 * use through Lazy and then reused. Any value other than Production or Playground throws
 * NotImplementedException.
 */
using System;
using WellaLioClient;
using static WellaLioClient.GarleLiaEnvironment;
using static Text.StringTable;

namespace FaultDetails
{
    internal static class EnvironmentUriResolver
    {
        public static Uri ToServiceUri(this GarleLiaEnvironment environment)
        {
            switch (environment)
            {
                case Production:
                    return productionUri.Value;
                case Playground:
                    return playgroundUri.Value;
                default:
                    throw new NotImplementedException();
            }
        }

        private static readonly Lazy<Uri> playgroundUri = new Lazy<Uri>(() => new Uri(GetString131()));
        private static readonly Lazy<Uri> productionUri = new Lazy<Uri>(() => new Uri(GetString132()));
    }
}
