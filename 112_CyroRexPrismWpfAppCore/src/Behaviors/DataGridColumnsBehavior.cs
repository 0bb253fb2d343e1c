/*
 * Orders and shows DataGrid columns from a list of column names set in XAML. Columns are
 * identified by their ColumnName attached value. The list is applied when the behavior attaches,
 * if already set, and again whenever a new ColumnNames value arrives. Listed columns become
 * visible and take consecutive display indexes from IndexOffset on; named columns missing from the
 * list are collapsed and placed after them. Changing HideUnnamedColumns or IndexOffset, or editing
 * the list in place, does not reapply the layout.
 */
namespace CyroRex.PrismWpfApp.Core.Behaviors;

using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

public sealed class DataGridColumnsBehavior : Behavior<DataGrid>
{
    public static readonly DependencyProperty ColumnNamesProperty =
        DependencyProperty.Register(
            "ColumnNames",
            typeof(IEnumerable<string>),
            typeof(DataGridColumnsBehavior),
            new PropertyMetadata(null, OnColumnNamesChanged));

    public static readonly DependencyProperty HideUnnamedColumnsProperty =
        DependencyProperty.Register("HideUnnamedColumns", typeof(bool), typeof(DataGridColumnsBehavior), new PropertyMetadata(default(bool)));

    /// <summary>
    /// Null means the listed columns start at display index 0.
    /// </summary>
    public static readonly DependencyProperty IndexOffsetProperty =
        DependencyProperty.Register("IndexOffset", typeof(int?), typeof(DataGridColumnsBehavior), new PropertyMetadata(default(int?)));

    public IEnumerable<string> ColumnNames
    {
        get => (IEnumerable<string>)GetValue(ColumnNamesProperty);
        set => SetValue(ColumnNamesProperty, value);
    }

    public bool HideUnnamedColumns
    {
        get => (bool)GetValue(HideUnnamedColumnsProperty);
        set => SetValue(HideUnnamedColumnsProperty, value);
    }

    public int? IndexOffset
    {
        get => (int?)GetValue(IndexOffsetProperty);
        set => SetValue(IndexOffsetProperty, value);
    }

    protected override void OnAttached()
    {
        base.OnAttached();

        // Covers a ColumnNames value set before attachment, when the change callback found no
        // AssociatedObject and did nothing.
        if (ColumnNames is { })
        {
            ApplyColumnOrderAndVisibility(AssociatedObject, HideUnnamedColumns, IndexOffset, ColumnNames);
        }
    }

    private static void OnColumnNamesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // A null new value leaves the columns as they are.
        if (d is DataGridColumnsBehavior { AssociatedObject: { } dataGrid} behavior &&
            e.NewValue is IEnumerable<string> columnNames)
        {
            ApplyColumnOrderAndVisibility(dataGrid, behavior.HideUnnamedColumns, behavior.IndexOffset, columnNames);
        }
    }

    private static void ApplyColumnOrderAndVisibility(DataGrid dataGrid, bool hideUnnamedColumns, int? indexOffset, IEnumerable<string> columnNames)
    {
        if (dataGrid is null)
        {
            throw new ArgumentNullException(nameof(dataGrid));
        }

        if (columnNames is null)
        {
            throw new ArgumentNullException(nameof(columnNames));
        }

        var allDataGridColumns = dataGrid.Columns;
        // Nulls and duplicates are dropped, so ["A", null, "A", "B"] becomes ["A", "B"] and each
        // column receives only one display index.
        var definedColumnNames = columnNames
            .Where(i => i is { })
            .Distinct()
            .ToList();

        // Counted after filtering, so only the number of distinct names must not exceed the column
        // count.
        if (definedColumnNames.Count > allDataGridColumns.Count)
        {
            throw new InvalidOperationException("Column orders and visibilty could not be applied based on collection containing more elements than datagrid coulumns count.");
        }

        // apply column order, and visibility
        var offset = indexOffset ?? 0;

        // Every listed name must match a column's ColumnName or GetColumnByName throws. Example:
        // columns A, B, C, names ["C", "A"], offset 1 gives C=1, A=2, and B is collapsed at the last index.
        for (var i = 0; i < definedColumnNames.Count; i++)
        {
            var columnName = definedColumnNames[i];
            var dataGridColumn = dataGrid.GetColumnByName(columnName);

            // offset is shared with the loop below, so unlisted columns keep numbering after the
            // listed ones.
            dataGridColumn.DisplayIndex = offset++;
            dataGridColumn.Visibility = Visibility.Visible;
        }

        // Second pass over every column; listed columns were already placed, so only unnamed and
        // unlisted ones are touched here.
        foreach (var dataGridColumn in allDataGridColumns)
        {
            var columnName = dataGridColumn.GetColumnName();

            if (columnName is null)
            {
                // Unnamed columns keep their display index, and without HideUnnamedColumns their
                // visibility is left unchanged too.
                if (hideUnnamedColumns)
                {
                    dataGridColumn.Visibility = Visibility.Collapsed;
                }
                continue;
            }

            // Exact string match, the same comparison GetColumnByName uses.
            var definedColumnIndex = definedColumnNames.IndexOf(columnName);

            if (definedColumnIndex == -1)
            {
                dataGridColumn.Visibility = Visibility.Collapsed;
                // Clamped to the last valid index because offset keeps counting past the column
                // count: with columns A, B, C, names ["A"] and offset 1, B gets Min(2, 2) = 2 and
                // C gets Min(3, 2) = 2.
                dataGridColumn.DisplayIndex = System.Math.Min(offset++, allDataGridColumns.Count - 1);
            }
        }
    }
}
