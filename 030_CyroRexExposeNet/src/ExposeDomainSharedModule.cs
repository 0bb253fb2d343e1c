/*
 * Empty module type deriving from SolariModule that adds no members of its own.
 */
namespace CyroRex.Expose.Net;

public sealed class ExposeDomainSharedModule : Solari.Modularity.SolariModule {
}
