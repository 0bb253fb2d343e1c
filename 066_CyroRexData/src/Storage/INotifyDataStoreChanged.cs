/*
 * Exposes a DataStoreChanged event that carries DataStoreChangedEventArgs to its subscribers.
 */
using System;

namespace CyroRex.Data.Storage
{
    public interface INotifyDataStoreChanged
    {
        event EventHandler<DataStoreChangedEventArgs> DataStoreChanged;
    }
}
