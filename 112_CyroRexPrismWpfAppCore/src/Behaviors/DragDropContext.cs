/*
 * Carries the dragged data, which may be null, and the drop target's required non-null object to a
 * drop command.
 */
namespace CyroRex.PrismWpfApp.Core.Behaviors;

public sealed class DragDropContext
{
    public DragDropContext(object? data, object target)
    {
        Data = data;
        Target = target ?? throw new ArgumentNullException(nameof(target));
    }

    public object? Data { get; }

    public object Target { get; }
}
