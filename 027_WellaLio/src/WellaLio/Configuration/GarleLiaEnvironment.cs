/*
 * Two values, Production and Playground, for selecting a GarleLiaEnvironment.
 */
namespace WellaLio.Configuration
{
    public enum GarleLiaEnvironment
    {
        Production,
        Playground
    }
}
