/*
 * Holds a list of endpoint name strings whose equality and hash code both go through one shared
 * collection comparer, built with the Irrespective order setting. The == operator settles
 * reference and null cases before delegating to Equals.
 */
using CyroRex.Collections.Comparers;
using CyroRex.Data;
using System.Collections.Generic;

namespace CyroRex.Portos.Core.Models;

public sealed class OrderEndpointNames : List<string>, IDeepCloneable<OrderEndpointNames>
{
    private static readonly CollectionComparer<string> orderEnpointNamesComparer = new CollectionComparer<string>(CollectionOrderComparision.Irrespective);

    public OrderEndpointNames()
    : base()
    {
    }

    public OrderEndpointNames(IList<string> list)
    : base(list)
    {
    }

    public override bool Equals(object obj) => obj is OrderEndpointNames items && Equals(items);

    /// <summary>
    /// Accepts any string sequence, while Equals(object) matches only another OrderEndpointNames.
    /// </summary>
    public bool Equals(IEnumerable<string> other) => orderEnpointNamesComparer.Equals(this, other);

    public static bool operator ==(OrderEndpointNames item1, OrderEndpointNames item2)
    {
        if (ReferenceEquals(item1, item2))
        {
            return true;
        }

        if (item1 is null || item2 is null)
        {
            return false;
        }

        return item1.Equals(item2);
    }

    public static bool operator !=(OrderEndpointNames item1, OrderEndpointNames item2) => !(item1 == item2);

    public override int GetHashCode()
    {
        // Uses the same comparer as Equals, keeping hash codes consistent with equality.
        return orderEnpointNamesComparer.GetHashCode(this);
    }

    public OrderEndpointNames DeepClone()
    {
        // ToArray copies the elements, so adding to or removing from either list leaves the other
        // untouched.
        return new OrderEndpointNames(ToArray());
    }

    object IDeepCloneable.DeepClone()
    {
        return DeepClone();
    }
}
