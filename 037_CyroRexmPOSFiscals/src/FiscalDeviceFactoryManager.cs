using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Fiscals
{
  /// <summary>
  ///   Represents a <see cref="IFiscalDeviceFactory"/> manager component.
  /// </summary>
  public sealed class FiscalDeviceFactoryManager : IFiscalDeviceFactoryManager
  {
    /// <summary>
    /// Registration order matters: the first factory whose CanCreate accepts a fiscal wins, so
    /// earlier registrations take precedence. Duplicates are allowed and are never filtered.
    /// </summary>
    private readonly ICollection<IFiscalDeviceFactory> factories;

    /// <summary>
    ///   Initializes a new instance of the <see cref="FiscalDeviceFactoryManager"/> class.
    /// </summary>
    public FiscalDeviceFactoryManager()
    {
      // No locking is used here, so registering or unregistering while another thread looks up a
      // factory is not guarded by this class.
      this.factories = new Collection<IFiscalDeviceFactory>();
    }

    /// <summary>
    ///   Adds a <see cref="IFiscalDeviceFactory"/> instance to the underlying factory collection.
    /// </summary>
    /// <typeparam name="TFactory">The type of the factory to instantiate and register. This must be an instantiable class.</typeparam>
    public void RegisterFactory<TFactory>() where TFactory : IFiscalDeviceFactory, new()
    {
      var factory = new TFactory();
      this.RegisterFactory(factory);
    }

    /// <summary>
    ///   Adds a concrete <see cref="IFiscalDeviceFactory"/> instance to the underlying factory collection.
    /// </summary>
    /// <param name="factory">The <see cref="IFiscalDeviceFactory"/> instance to add.</param>
    /// <exception cref="System.ArgumentNullException">factory</exception>
    public void RegisterFactory(IFiscalDeviceFactory factory)
    {
      if (factory == null)
        throw new ArgumentNullException("factory");

      // The same instance may be added more than once; each UnregisterFactory call then removes
      // only one occurrence.
      this.factories.Add(factory);
    }

    /// <summary>
    ///   Removes the first occurrence of a concrete instance from the underlying factory collection.
    /// </summary>
    /// <param name="factory">The <see cref="IFiscalDeviceFactory"/> instance to remove.</param>
    public bool UnregisterFactory(IFiscalDeviceFactory factory)
    {
      // Passing null or an unregistered instance simply returns false rather than throwing.
      return this.factories.Remove(factory);
    }

    /// <summary>
    ///   Retrieves the first registered factory that is capable of creating an instance of an
    ///   <see cref="IFiscal" /> object or null if no such factory could be found.
    /// </summary>
    /// <param name="fiscal">The <see cref="IFiscal" /> instance that must be customized.</param>
    /// <exception cref="ArgumentNullException">fiscal</exception>
    public IFiscalDeviceFactory FindFactoryOrDefault(IFiscal fiscal)
    {
      if (fiscal == null)
        throw new ArgumentNullException("fiscal");

      // The collection is copied to an array before the search, so CanCreate runs over a snapshot
      // taken at call time. Returns null when nothing matches, and callers must handle that.
      return this
        .factories
        .ToArray()
        .FirstOrDefault(f => f.CanCreate(fiscal));
    }
  }
}
