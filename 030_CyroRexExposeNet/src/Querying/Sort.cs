/*
 * Immutable pairing of an enum property with a SortDirection. The static helpers build ascending
 * or descending sorts, and the debugger shows the value as Property:Direction.
 */
using System.Diagnostics;

namespace CyroRex.Expose.Net.Querying;


[DebuggerDisplay("{" + nameof(Property) + "}:{" + nameof(Direction) + "}")]
public readonly struct Sort<TProperty>
    where TProperty : Enum
{
    public Sort(TProperty property, SortDirection direction)
    {
        Property = property;
        Direction = direction;
    }


    public TProperty Property { get; init; }

    /// <summary>
    /// For default(Sort&lt;T&gt;) this is default(SortDirection), which equals neither Ascending
    /// nor Descending, so the serializer's Serialize throws for it.
    /// </summary>
    public SortDirection Direction { get; init; }


    public static Net.Querying.Sort<TProperty> Ascending<TProperty>(TProperty property) where TProperty : Enum =>
        new Net.Querying.Sort<TProperty>(property, SortDirection.Ascending);

    public static Net.Querying.Sort<TProperty> Descending<TProperty>(TProperty property) where TProperty : Enum =>
        new Net.Querying.Sort<TProperty>(property, SortDirection.Descending);
}
