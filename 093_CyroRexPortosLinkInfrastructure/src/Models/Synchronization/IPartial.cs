/*
 * Partial model applied to a T instance through BindTo, which returns a bool.
 */
namespace CyroRex.Portos.Link.Infrastructure.Models.Synchronization
{
    public interface IPartial<T>
    {
        bool BindTo(T instance);
    }
}
