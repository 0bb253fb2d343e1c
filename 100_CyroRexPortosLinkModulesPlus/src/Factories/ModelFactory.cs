using CyroRex.Portos.Link.Business.Models.Synchronization;

namespace CyroRex.Portos.Link.Modules.Plus.Factories
{
    /// <summary>
    /// New empty models, for the kinds whose import rows set every value themselves.
    /// </summary>
    internal sealed class ModelFactory<T> : IFactory<T>
        where T : new()
    {
        public T Create() => new T();
    }
}
