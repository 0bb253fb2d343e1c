/*
 * Pulls payloads out of drag-and-drop data: TryGetFirstItemOf scans every format for the first
 * non-null value assignable to T, while GetFirstItemOrDefault returns whatever the first format
 * holds, or null when there are no formats.
 */
namespace CyroRex.PrismWpfApp.Core.Behaviors;

using System.Windows;

static class IDataObjectExtensions
{
    public static bool TryGetFirstItemOf<T>(this IDataObject self, out T value)
        where T : class
    {
        foreach (var format in self.GetFormats())
        {
            var data = self.GetData(format);

            if (data is not null && typeof(T).IsAssignableFrom(data.GetType()))
            {
                value = (T)data;
                return true;
            }
        }

        value = default;
        return false;
    }

    public static object? GetFirstItemOrDefault(this IDataObject self)
    {
        var format = self.GetFormats().FirstOrDefault();

        return format is null ? null : self.GetData(format);
    }
}
