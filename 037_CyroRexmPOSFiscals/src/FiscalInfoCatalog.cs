using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CyroRex.mPOS.FiscalManager.Resources;
using CyroRex.Common.Extensions;

namespace CyroRex.mPOS.Fiscals
{
  /// <summary>
  ///   The component used to manage the device universe of the <see cref="FiscalDeviceProvider"/> class.
  /// </summary>
  /// <seealso cref="IEnumerable{T}" />
  /// <seealso cref="IEnumerable" />
  /// <seealso cref="FiscalInfo" />
  public sealed class FiscalInfoCatalog : IEnumerable<FiscalInfo>
  {
    /// <summary>
    /// Used as its own lock object. Find is called from inside Add, Remove and Contains while the
    /// lock is already held, which works because Monitor locks are re-entrant on the same thread.
    /// </summary>
    private readonly IList<FiscalInfo> items;

    /// <summary>
    ///   Initializes a new instance of the <see cref="FiscalInfoCatalog" /> class.
    /// </summary>
    public FiscalInfoCatalog()
    {
      items = new List<FiscalInfo>();
    }

    /// <summary>
    ///   Gets an enumerable collection of all fiscal names in the catalog.
    /// </summary>
    public IEnumerable<string> FiscalNames
    {
      get
      {
        // The Select is lazy and runs after the lock is released, so callers must copy the result
        // before changing the catalog, as DetachAllFiscalDevices does with ToArray.
        lock (this.items)
          return this.items.Select(i => i.Fiscal.Name);
      }
    }

    /// <summary>
    ///   Adds the specified <see cref="FiscalInfo" /> instance to the catalog.
    /// </summary>
    /// <param name="fiscalInfo">The fiscal information to add.</param>
    /// <exception cref="ArgumentNullException">fiscalInfo</exception>
    /// <exception cref="InvalidOperationException">A fiscal with the specified <see cref="IFiscal.Name" /> has already been added.</exception>
    public void Add(FiscalInfo fiscalInfo)
    {
      if (fiscalInfo == null)
        throw new ArgumentNullException(nameof(fiscalInfo));

      lock (this.items)
      {
        // Names are unique by ordinal comparison. For example, "Fiscal1" and "fiscal1" may both be
        // added, but a second "Fiscal1" throws.
        if (this.Find(fiscalInfo.Fiscal.Name) != null)
          throw new InvalidOperationException(Messages.FiscalAlreadyAttachedFormat.FormatWith(fiscalInfo.Fiscal.Name));

        this.items.Add(fiscalInfo);
      }
    }

    /// <summary>
    ///   Removes an item with the given fiscal name from the catalog.
    /// </summary>
    /// <param name="fiscalName">Name of the fiscal to remove.</param>
    /// <param name="item">The removed item.</param>
    /// <returns>true if item is successfully removed; otherwise, false.</returns>
    public bool Remove(string fiscalName, out FiscalInfo item)
    {
      lock (this.items)
      {
        item = this.Find(fiscalName);
        // Removal is by reference to the found item, so only that single entry is removed.
        return item != null ? this.items.Remove(item) : false;
      }
    }

    /// <summary>
    ///   Determines whether the fiscal catalog contains a <see cref="IFiscal"/> specified by its name.
    /// </summary>
    /// <param name="fiscalName">Name of the fiscal.</param>
    /// <returns>true if item is successfully found; otherwise, false.</returns>
    public bool Contains(string fiscalName)
    {
      lock (this.items)
        return this.Find(fiscalName) != null;
    }

    /// <summary>
    ///   Returns the first instance of <see cref="FiscalInfo"/> specified by fiscal name if one was found or
    ///   null if there is no fiscal with that name.
    /// </summary>
    /// <param name="fiscalName">Name of the fiscal.</param>
    /// <returns>The first <see cref="FiscalInfo"/> with the specified <see cref="IFiscal"/> name or null if no match could be found.</returns>
    public FiscalInfo Find(string fiscalName)
    {
      // Case-sensitive ordinal match. A null name matches only an entry whose fiscal name is also
      // null.
      lock (this.items)
        return this.items.FirstOrDefault(i => String.Equals(i.Fiscal.Name, fiscalName, StringComparison.Ordinal));
    }

    /// <summary>
    ///    Returns an enumerator that iterates through the all the items the catalog.
    /// </summary>
    /// <returns>
    ///   An <see cref="IEnumerator{T}" /> that can be used to iterate through the collection.
    /// </returns>
    public IEnumerator<FiscalInfo> GetEnumerator()
    {
      // As in the initializer manager, only obtaining the enumerator is locked; iterating while
      // another thread adds or removes items can throw.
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
