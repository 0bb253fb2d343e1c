/*
 * Reads a column's ColumnName attached value; columns without one yield null.
 */
namespace CyroRex.PrismWpfApp.Core.Behaviors;

using System.Windows.Controls;

public static class DataGridColumnExtensions
{
    public static string? GetColumnName(this DataGridColumn self)
        => (string?)self.GetValue(DataGridColumnNameAssist.ColumnNameProperty);
}
