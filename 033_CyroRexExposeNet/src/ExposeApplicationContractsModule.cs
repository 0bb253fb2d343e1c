/*
 * Declares a module that depends on ExposeDomainSharedModule and adds no members of its own.
 */
using CyroRex.Solari.Modularity;

namespace CyroRex.Expose.Net;

[DependsOn(typeof(ExposeDomainSharedModule))]
public class ExposeApplicationContractsModule : SolariModule
{
}
