using CyroRex.Solari.Modularity;

namespace CyroRex.Solari.Threading;

/// <summary>
/// Declares no members. All behaviour comes from SolariModule.
/// </summary>
public sealed class SolariThreadingModule : SolariModule
{
}
