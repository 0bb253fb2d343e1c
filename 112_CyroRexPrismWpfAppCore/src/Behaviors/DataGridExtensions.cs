/*
 * Looks up a DataGrid column by its ColumnName attached value and throws InvalidOperationException
 * when none matches, so callers never receive null.
 */
namespace CyroRex.PrismWpfApp.Core.Behaviors;

using System.Windows.Controls;

public static class DataGridExtensions
{
    public static DataGridColumn GetColumnByName(this DataGrid self, string name)
    {
        var result = self.Columns.FirstOrDefault(c => c.GetColumnName() == name);

        if (result is null)
        {
            throw new InvalidOperationException($"Column with name '{name}' was not found in DataGrid.");
        }

        return result;
    }
}
