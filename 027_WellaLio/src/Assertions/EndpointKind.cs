namespace Assertions;

internal enum EndpointKind
{
    /// <summary>
    /// Playground2 is 0, so a default EndpointKind is Playground2.
    /// </summary>
    Playground2,
    Production,
    Production2,
}
