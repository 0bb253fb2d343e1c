/*
 * Declares an empty SolariModule subclass that adds no members or behaviour.
 */
using CyroRex.Solari.Modularity;

namespace CyroRex.Expose.Net.Licensing;

public sealed class ExposeDomainSharedModule : SolariModule { }
