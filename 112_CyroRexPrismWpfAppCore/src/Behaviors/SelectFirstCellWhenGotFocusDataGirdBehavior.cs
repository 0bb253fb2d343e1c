/*
 * Puts keyboard focus on a cell when a DataGrid receives focus. Each step waits on an
 * ItemContainerGenerator if containers are not ready: first the grid's row generator, then the
 * row's cells-presenter generator, before focusing column 0 of the target row. The target row is
 * the selected row when PreserveSelectedIndex is true, otherwise row 0, and a grid with no
 * selection gets row 0 selected first.
 */
namespace CyroRex.PrismWpfApp.Core.Behaviors;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;
using CyroRex.PrismWpfApp.Core.XamlHelpers;

public sealed class SelectFirstCellWhenGotFocusDataGirdBehavior : Behavior<DataGrid>
{
    /// <summary>
    /// Defaults to true, keeping the current selection as the row to focus.
    /// </summary>
    public bool PreserveSelectedIndex { get; set; } = true;

    protected override void OnAttached()
    {
        base.OnAttached();

        AssociatedObject.GotFocus += OnGotFocus;
    }

    protected override void OnDetaching()
    {
        AssociatedObject.GotFocus -= OnGotFocus;

        base.OnDetaching();
    }

    private void OnGotFocus(object sender, RoutedEventArgs e)
    {
        FocusFirstItem();
    }

    private void FocusFirstItem()
    {
        var dataGrid = AssociatedObject;

        // Runs before the early return below, so focus arriving on a cell still selects row 0 when
        // nothing was selected.
        if (dataGrid.SelectedIndex == -1)
        {
            dataGrid.SelectedIndex = 0;
        }

        // Stops when a cell already has keyboard focus, so focusing a cell directly does not jump
        // back to the target row.
        if (dataGrid.IsKeyboardFocusWithin &&
            Keyboard.FocusedElement is DataGridCell)
        {
            return;
        }

        // Max turns a leftover -1 into 0; with PreserveSelectedIndex and SelectedIndex 3, index is
        // 3.
        var index = PreserveSelectedIndex ? System.Math.Max(dataGrid.SelectedIndex, 0) : 0;
        var itemContainerGenerator = dataGrid.ItemContainerGenerator;

        if (itemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
        {
            ExecuteFocusItem(dataGrid, index);
        }
        else
        {
            // The local handler captures index, so later selection changes do not alter which row
            // gets focus once containers exist.
            void OnStatusChanged(object sender, EventArgs e)
            {
                if (dataGrid.ItemContainerGenerator.Status is not GeneratorStatus.ContainersGenerated)
                {
                    return;
                }

                itemContainerGenerator.StatusChanged -= OnStatusChanged;

                ExecuteFocusItem(dataGrid, index);
            }

            itemContainerGenerator.StatusChanged += OnStatusChanged;
        }
    }

    private void ExecuteFocusItem(DataGrid dataGrid, int index)
    {
        if (index == -1)
        {
            throw new ArgumentOutOfRangeException(nameof(index), "Positive number expected.");
        }

        var itemsCount = dataGrid.Items.Count;

        // Clamps an index past the end: with 5 items and index 7, index becomes 4.
        if (itemsCount < index)
        {
            index = itemsCount - 1;
        }

        dataGrid.SelectedIndex = index;

        var itemContainerGenerator = dataGrid.ItemContainerGenerator;
        DependencyObject? row = itemContainerGenerator.ContainerFromIndex(index);

        // A row outside the viewport may have no container under row virtualization;
        // ScrollIntoView realizes it before asking again.
        if (row is null && dataGrid.Items.Count > index)
        {
            var item = dataGrid.Items[index];

            dataGrid.ScrollIntoView(item);

            row = itemContainerGenerator.ContainerFromIndex(index);
        }

        // If the row still has no container, nothing is focused and only the selection set above
        // remains.
        if (row is not DataGridRow dataGridRow)
        {
            return;
        }

        FocusCell(dataGrid, dataGridRow, 0);
    }

    private void FocusCell(DataGrid dataGrid, DataGridRow rowContainer, int column)
    {
        // The cells presenter comes from the row template, so ApplyTemplate is tried once when it
        // is not yet in the visual tree.
        if (rowContainer.TryFindVisualChild<DataGridCellsPresenter>(out var presenter) == false)
        {
            rowContainer.ApplyTemplate();

            if (rowContainer.TryFindVisualChild<DataGridCellsPresenter>(out presenter) == false)
            {
                return;
            }
        }

        if (presenter.ItemContainerGenerator.Status is GeneratorStatus.ContainersGenerated)
        {
            ExecuteFocusCell(dataGrid, rowContainer, presenter, column);
        }
        else
        {
            // Same wait-and-unsubscribe pattern as for rows, applied to the row's cell generator.
            void OnStatusChanged(object sender, EventArgs e)
            {
                if (presenter.ItemContainerGenerator.Status is not GeneratorStatus.ContainersGenerated)
                {
                    return;
                }

                presenter.ItemContainerGenerator.StatusChanged -= OnStatusChanged;

                ExecuteFocusCell(dataGrid, rowContainer, presenter, column);
            }

            presenter.ItemContainerGenerator.StatusChanged += OnStatusChanged;
        }
    }

    private void ExecuteFocusCell(DataGrid dataGrid, DataGridRow row, DataGridCellsPresenter presenter, int column)
    {
        // The cell may not exist yet under column virtualization; scrolling the row and column
        // into view realizes it.
        if (presenter.ItemContainerGenerator.ContainerFromIndex(column) is not DataGridCell cell)
        {
            dataGrid.ScrollIntoView(row, dataGrid.Columns[column]);

            cell = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
        }

        // If the cell still cannot be realized, focus stays where it was.
        cell?.Focus();
    }
}
