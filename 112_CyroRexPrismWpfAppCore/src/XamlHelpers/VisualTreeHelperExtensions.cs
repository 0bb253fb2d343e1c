using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;

namespace CyroRex.PrismWpfApp.Core.XamlHelpers;

public static class VisualTreeHelperExtensions
{
    /// <summary>
    /// Finds the first descendant of the given type, depth first.
    /// </summary>
    public static bool TryFindVisualChild<T>(this DependencyObject parent, [NotNullWhen(true)] out T? child)
        where T : DependencyObject
    {
        var count = VisualTreeHelper.GetChildrenCount(parent);
        for (var i = 0; i < count; i++)
        {
            var current = VisualTreeHelper.GetChild(parent, i);
            if (current is T found)
            {
                child = found;
                return true;
            }

            // Searches each child's subtree before its next sibling, so a deep match in an early
            // child wins over a shallow later one.
            if (current.TryFindVisualChild(out child))
            {
                return true;
            }
        }

        child = null;
        return false;
    }
}
