namespace CyroRex.Cloneable;

/// <summary>
/// An object that makes a copy of itself sharing no mutable state with the original.
/// </summary>
public interface IDeepCloneable<out T>
{
    T DeepClone(DeepCloner? deepCloner = null);
}
