/*
 * Contract exposing one parameterless, synchronous Start method with no result.
 */
namespace CyroRex.Portos.Core.Interfaces
{
    public interface IDependencyInitializer
    {
        void Start();
    }
}
