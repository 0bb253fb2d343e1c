/*
 * Defines the ColumnName attached property that tags DataGrid columns with a name;
 * DataGridColumnsBehavior and GetColumnByName identify columns by this value.
 */
namespace CyroRex.PrismWpfApp.Core.Behaviors;

using System.Windows;

public static class DataGridColumnNameAssist
{
    /// <summary>
    /// Defaults to null, so columns without the attached value count as unnamed.
    /// </summary>
    public static readonly DependencyProperty ColumnNameProperty =
        DependencyProperty.RegisterAttached("ColumnName", typeof(string), typeof(DataGridColumnNameAssist), new PropertyMetadata(default));

    public static string? GetColumnName(DependencyObject element)
        => (string?)element.GetValue(ColumnNameProperty);

    public static void SetColumnName(DependencyObject element, string value)
        => element.SetValue(ColumnNameProperty, value);
}
