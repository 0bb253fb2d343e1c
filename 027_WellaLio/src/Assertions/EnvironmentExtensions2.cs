/*
 * Maps a register code to Playground2 when it is an integration code, otherwise Production2.
 */
using WellaLio;
using WellaLioClient.DTOs;

namespace Assertions
{
	static class EnvironmentExtensions2
	{
        public static EndpointKind GetEnvironment(this ORPCode orpCode) => orpCode.IsIntegration() ? EndpointKind.Playground2 : EndpointKind.Production2;
    }
}
