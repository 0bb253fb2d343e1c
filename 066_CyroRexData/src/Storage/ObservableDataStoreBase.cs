using System;

namespace CyroRex.Data.Storage
{
    /// <summary>
    /// An abstract class that all observable data stores can derive form.
    /// Contains implementation for <see cref="DataStoreChanged"/>.
    /// </summary>
    public abstract class ObservableDataStoreBase : DataStoreBase, INotifyDataStore, IDataStore, INotifyDataStoreChanged
    {
        /// <summary>
        /// Handlers run synchronously on the thread that raises the event.
        /// </summary>
        public virtual event EventHandler<DataStoreChangedEventArgs> DataStoreChanged;

        protected void RaiseDataStoreChanged(DataStoreChangedEventArgs args)
        {
            // Copying the delegate through ?. means a store with no subscribers raises nothing and
            // does not throw.
            DataStoreChanged?.Invoke(this, args);
        }

        protected ObservableDataStoreBase()
        {
        }
    }
}
