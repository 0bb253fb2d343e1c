/*
 * Contract with a single parameterless Start call that returns nothing.
 */
namespace CyroRex.mPOS.Core.Interfaces
{
    public interface IDependencyInitializer
    {
        void Start();
    }
}
