using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Fiscals
{
  /// <summary>
  ///   Represents a thread-safe <see cref="IFiscalDeviceInitializer"/> manager component.
  /// </summary>
  /// <seealso cref="IFiscalDeviceInitializer" />
  /// <seealso cref="System.Collections.Generic.IEnumerable{T}" />
  public class FiscalDeviceInitializerManager : IFiscalDeviceInitializerManager
  {
    /// <summary>
    /// Used as its own lock object; every member that touches the list takes this lock first.
    /// </summary>
    private readonly IList<IFiscalDeviceInitializer> items;

    /// <summary>
    ///   Initializes a new instance of the <see cref="FiscalDeviceInitializerManager"/> class.
    /// </summary>
    public FiscalDeviceInitializerManager()
    {
      this.items = new List<IFiscalDeviceInitializer>();
    }

    /// <summary>
    ///   Finds all <see cref="IFiscalDeviceInitializer"/> objects in the current manager that can initialize
    ///   the specified fiscal and instance of <see cref="IFiscalDevice"/>.
    /// </summary>
    /// <param name="fiscal">The <see cref="IFiscal" /> instance that will contain the initialization arguments.</param>
    /// <param name="fiscalDevice">The <see cref="IFiscalDevice" /> instance that will be initialized.</param>
    /// <returns>
    ///   An enumerable collection of <see cref="IFiscalDeviceInitializer"/> objects.
    /// </returns>
    public IEnumerable<IFiscalDeviceInitializer> FindAll(IFiscal fiscal, IFiscalDevice fiscalDevice)
    {
      // The filter, including each CanInitialize call, runs while the lock is held and the result
      // is a snapshot, so a later Add, Remove or Clear does not affect its enumeration.
      lock (this.items)
        return this.items.Where(i => i.CanInitialize(fiscal, fiscalDevice)).ToList();
    }

    /// <summary>
    ///   Adds a <see cref="IFiscalDeviceInitializer"/> implementation to the manager, so that it may be applied,
    ///   when executing the <see cref="FindAll"/> method.
    /// </summary>
    /// <param name="initializer">The <see cref="IFiscalDeviceInitializer"/> implementation.</param>
    public void Add(IFiscalDeviceInitializer initializer)
    {
      // Rejecting null here keeps FindAll from calling CanInitialize on a null entry later.
      if (initializer == null)
        throw new ArgumentNullException("initializer");

      lock (this.items)
        this.items.Add(initializer);
    }

    /// <summary>
    ///   Removes the first occurrence of the specified item from the registered collection of initializers.
    /// </summary>
    /// <param name="initializer">The <see cref="IFiscalDeviceInitializer" /> instance to remove.</param>
    /// <returns>
    ///   true if item is successfully removed; otherwise, false.
    /// </returns>
    public bool Remove(IFiscalDeviceInitializer initializer)
    {
      // Removes only the first occurrence; an initializer added twice stays registered once.
      lock (this.items)
        return this.items.Remove(initializer);
    }

    /// <summary>
    ///   Clears the registered collection of initializers.
    /// </summary>
    public void Clear()
    {
      // Clearing does not affect a FindAll result that a caller is still enumerating.
      lock (this.items)
        this.items.Clear();
    }

    /// <summary>
    ///   Returns an enumerator that iterates through the all the initializers in the item manager.
    /// </summary>
    /// <returns>
    ///   An <see cref="System.Collections.Generic.IEnumerator{T}" /> that can be used to iterate through the collection.
    /// </returns>
    public IEnumerator<IFiscalDeviceInitializer> GetEnumerator()
    {
      // The lock covers only creating the enumerator; iteration happens outside it, so the list
      // must not change while a caller is iterating.
      lock (this.items)
        return this.items.GetEnumerator();
    }

    /// <summary>
    ///   Returns an enumerator that iterates through the collection.
    /// </summary>
    /// <returns>
    ///   An enumerator that can be used to iterate through the collection.
    /// </returns>
    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }
  }
}
