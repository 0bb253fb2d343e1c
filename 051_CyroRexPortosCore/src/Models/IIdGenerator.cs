/*
 * Parameterless generator of ids of type TId.
 */
namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Being internal, it is visible only inside its own assembly or friend assemblies.
    /// </summary>
    internal interface IIdGenerator<TId>
    {
        TId Generate();
    }
}
