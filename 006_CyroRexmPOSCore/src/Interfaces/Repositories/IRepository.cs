/*
 * Declares the DataStoreChanged event, which the key-value storage contract inherits.
 */
using System;

namespace CyroRex.mPOS.Core.Interfaces.Repositories
{
    public interface IRepository
    {
        event EventHandler<CyroRex.Data.Storage.DataStoreChangedEventArgs> DataStoreChanged;
    }
}
