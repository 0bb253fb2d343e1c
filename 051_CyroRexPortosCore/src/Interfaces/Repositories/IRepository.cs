/*
 * Base contract that exposes a DataStoreChanged event carrying DataStoreChangedEventArgs.
 */
using System;
using CyroRex.Data.Storage;


namespace CyroRex.Portos.Core.Interfaces.Repositories
{
  public interface IRepository
  {
    event EventHandler<DataStoreChangedEventArgs> DataStoreChanged;
  }
}
