/*
 * Deep cloning contract, with a generic form that returns T instead of object.
 */
namespace System
{
    public interface IDeepCloneable
    {
        object DeepClone();
    }

    public interface IDeepCloneable<out T> : IDeepCloneable
    {
        new T DeepClone();
    }
}
