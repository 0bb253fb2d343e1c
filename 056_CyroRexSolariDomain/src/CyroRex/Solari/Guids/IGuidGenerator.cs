using CyroRex.Solari.Modularity;

namespace CyroRex.Solari.Guids;

/// <summary>
/// Creates ids for new entities.
/// </summary>
public interface IGuidGenerator
{
    Guid Create();
}

public sealed class SolariGuidsModule : SolariModule
{
}
