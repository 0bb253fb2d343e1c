/*
 * Declares a delegate type that takes two sequences of T and returns a bool.
 */
using System.Collections.Generic;

namespace CyroRex.Collections.Comparers
{
    internal delegate bool CollectionEquals<T>(IEnumerable<T> first, IEnumerable<T> second);
}
