using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Fiscals
{
  /// <summary>
  ///   Represents an interface for a thread-safe <see cref="IFiscalDeviceFactory"/> manager component.
  /// </summary>
  public interface IFiscalDeviceFactoryManager
  {
    /// <summary>
    ///   Adds a <see cref="IFiscalDeviceFactory"/> instance to the underlying factory collection.
    /// </summary>
    /// <typeparam name="TFactory">The type of the factory to instantiate and register. This must be an instantiable class.</typeparam>
    void RegisterFactory<TFactory>() where TFactory : IFiscalDeviceFactory, new();

    /// <summary>
    ///   Adds a concrete <see cref="IFiscalDeviceFactory"/> instance to the underlying factory collection.
    /// </summary>
    /// <param name="factory">The <see cref="IFiscalDeviceFactory"/> instance to add.</param>
    /// <exception cref="System.ArgumentNullException">factory</exception>
    void RegisterFactory(IFiscalDeviceFactory factory);

    /// <summary>
    ///   Removes the first occurrence of a concrete instance from the underlying factory collection.
    /// </summary>
    /// <param name="factory">The <see cref="IFiscalDeviceFactory"/> instance to remove.</param>
    bool UnregisterFactory(IFiscalDeviceFactory factory);

    /// <summary>
    ///   Retrieves the first registered factory that is capable of creating an instance of an
    ///   <see cref="IFiscal" /> object or null if no such factory could be found.
    /// </summary>
    /// <param name="orderEndpoint">The <see cref="IFiscal" /> instance that must be customized.</param>
    /// <exception cref="System.ArgumentNullException">orderEndpoint</exception>
    IFiscalDeviceFactory FindFactoryOrDefault(IFiscal fiscal);
  }
}
