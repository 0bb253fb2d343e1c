/*
 * An empty sealed subclass of SolariModule that adds no members of its own.
 */
using CyroRex.Solari.Modularity;

namespace CyroRex.Solari.Auditing;

public sealed class SolariAuditingContractsModule
    : SolariModule
{
}
