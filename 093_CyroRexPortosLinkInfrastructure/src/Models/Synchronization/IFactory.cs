/*
 * Generic factory: Create returns a T and takes no arguments.
 */
namespace CyroRex.Portos.Link.Infrastructure.Models.Synchronization
{
    public interface IFactory<T>
    {
        T Create();
    }
}
