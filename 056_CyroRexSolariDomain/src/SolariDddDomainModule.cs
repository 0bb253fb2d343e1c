/*
 * Declares the domain module and its dependencies on the data, event bus, Guid and threading
 * modules; it adds no setup of its own.
 */
using CyroRex.Solari.Data;
using CyroRex.Solari.EventBus;
using CyroRex.Solari.Guids;
using CyroRex.Solari.Modularity;
using CyroRex.Solari.Threading;

namespace CyroRex.Solari.Domain;

[DependsOn(
    typeof(SolariDataModule),
    typeof(SolariEventBusModule),
    typeof(SolariGuidsModule),
    typeof(SolariThreadingModule)
)]
public sealed class SolariDddDomainModule : SolariModule
{
    public SolariDddDomainModule()
    {
    }
}
