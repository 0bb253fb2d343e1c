namespace CyroRex.Data
{
    /// <summary>
    /// Supports cloning that copies the nested objects too, not only the references to them.
    /// </summary>
    public interface IDeepCloneable
    {
        object DeepClone();
    }

    /// <summary>
    /// Typed form of <see cref="IDeepCloneable"/>.
    /// </summary>
    public interface IDeepCloneable<out T> : IDeepCloneable
    {
        new T DeepClone();
    }
}
