using System;
using CyroRex.Portos.Link.Business.Models.Synchronization;

namespace CyroRex.Portos.Link.Modules.Plus.Factories
{
    /// <summary>
    /// New empty models, for the kinds whose import rows set every value themselves.
    /// </summary>
    internal sealed class ModelFactory<T> : IFactory<T>
    {
        private readonly Func<T> create;

        public ModelFactory(Func<T> create)
        {
            this.create = create ?? throw new ArgumentNullException(nameof(create));
        }

        public T Create() => create();
    }
}
