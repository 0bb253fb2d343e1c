using CyroRex.Solari.Modularity;

namespace CyroRex.Solari.Data;

/// <summary>
/// Declares no members. All behaviour comes from SolariModule.
/// </summary>
public sealed class SolariDataModule : SolariModule
{
}
