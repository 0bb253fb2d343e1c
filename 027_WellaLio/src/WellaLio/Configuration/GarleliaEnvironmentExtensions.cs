/*
 * Maps the configuration's environment enum onto the client's environment enum member by member.
 * Any value other than Production or Playground, such as an integer cast to the enum, throws
 * InvalidEnumArgumentException.
 */
using System.ComponentModel;

namespace WellaLio.Configuration
{
    internal static class GarleLiaEnvironmentExtensions
    {
        public static WellaLioClient.GarleLiaEnvironment ToGarleLiaEnvironment(this Configuration.GarleLiaEnvironment self)
        {
            switch (self)
            {
                case Configuration.GarleLiaEnvironment.Production:
                    return WellaLioClient.GarleLiaEnvironment.Production;

                case Configuration.GarleLiaEnvironment.Playground:
                    return WellaLioClient.GarleLiaEnvironment.Playground;

                default:
                    throw new InvalidEnumArgumentException(nameof(self));
            }
        }
    }
}
