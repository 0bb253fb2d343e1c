using System.Collections;
using System.Windows.Controls;

namespace CyroRex.Portos.Link.Shared.Controls;

public partial class MultiSelectorControl
{
    /// <summary>
    /// Mirrors the options picked in the list into the selector's SelectedItems.
    /// </summary>
    private void OnOptionsSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (DataContext?.GetType().GetProperty("SelectedItems")?.GetValue(DataContext) is not IList selectedItems)
            return;

        foreach (var item in e.RemovedItems)
            selectedItems.Remove(item);

        foreach (var item in e.AddedItems)
            selectedItems.Add(item);
    }
}
