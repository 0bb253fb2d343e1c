namespace CyroRex.Portos.Notifications
{
    /// <summary>
    /// Supplies a value that is read in its serialized form (for example a received JSON token) and
    /// deserialized only when a caller asks for it as a given type.
    /// </summary>
    public interface IValueProvider
    {
        T Deserialize<T>();
    }
}
