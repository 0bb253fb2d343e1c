/*
 * Names two targets, Production and Playground; an uninitialized value defaults to Production.
 */
namespace WellaLioClient;

public enum GarleLiaEnvironment
{
    Production,
    Playground
}
