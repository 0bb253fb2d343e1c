/*
 * Prism pub-sub event, one per model type, that delivers DataStoreChangedEventArgs to subscribers
 * through the event aggregator.
 */
using CyroRex.Data;
using Prism.Events;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Events
{
    public sealed class DataStoreChangedEvent<TModel> : PubSubEvent<DataStoreChangedEventArgs<TModel>> where TModel : class, IModel
    {
    }
}
