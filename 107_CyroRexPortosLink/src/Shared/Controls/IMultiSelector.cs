using System.Collections.Generic;
using System.Collections.Specialized;

namespace CyroRex.Portos.Link.Shared.Controls;

/// <summary>
/// A list of options the user picks any number of; the picked values are read with GetSelectedItems.
/// </summary>
public interface IMultiSelector<TValue>
{
    INotifyCollectionChanged Options { get; }

    int SelectedItemsCount { get; }

    IReadOnlyList<TValue> GetSelectedItems();

    void ClearSelection();
}
