using System.Collections.Generic;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Fiscals
{
  /// <summary>
  ///   Represents an interface for thread-safe <see cref="IFiscalDeviceInitializer"/> manager component.
  /// </summary>
  /// <seealso cref="IEnumerable{T}" />
  /// <seealso cref="IFiscalDeviceInitializer" />
  public interface IFiscalDeviceInitializerManager : IEnumerable<IFiscalDeviceInitializer>
  {
    /// <summary>
    ///   Finds all <see cref="IFiscalDeviceInitializer"/> objects in the current manager that can initialize
    ///   the specified fiscal and instance of <see cref="IFiscalDevice"/>.
    /// </summary>
    /// <param name="fiscal">The <see cref="IFiscal" /> instance that will contain the initialization arguments.</param>
    /// <param name="fiscalDevice">The <see cref="IFiscalDevice" /> instance that will be initialized.</param>
    /// <returns>
    ///   An enumerable collection of <see cref="IFiscalDeviceInitializer"/> objects.
    /// </returns>
    IEnumerable<IFiscalDeviceInitializer> FindAll(IFiscal fiscal, IFiscalDevice fiscalDevice);

    /// <summary>
    ///   Adds a <see cref="IFiscalDeviceInitializer"/> implementation to the manager, so that it may be applied,
    ///   when executing the <see cref="FindAll"/> method.
    /// </summary>
    /// <param name="initializer">The <see cref="IFiscalDeviceInitializer"/> implementation.</param>
    void Add(IFiscalDeviceInitializer initializer);

    /// <summary>
    ///   Removes the first occurrence of the specified item from the registered collection of initializers.
    /// </summary>
    /// <param name="initializer">The <see cref="IFiscalDeviceInitializer" /> instance to remove.</param>
    /// <returns>
    ///   true if item is successfully removed; otherwise, false.
    /// </returns>
    bool Remove(IFiscalDeviceInitializer initializer);

    /// <summary>
    ///   Clears the registered collection of initializers.
    /// </summary>
    void Clear();
  }
}
