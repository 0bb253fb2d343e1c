/*
 * Builds equality comparers that judge elements by a projected key. By wraps a selector and an
 * optional key comparer in SelectorEqualityComparer, which runs the selector on each element and
 * lets the key comparer decide. When no key comparer is given, EqualityComparer default for the
 * key type is used, so two elements are equal exactly when their keys are.
 */
using System;
using System.Collections.Generic;

namespace CyroRex.Portos.Core.Comparers
{
    internal sealed class EqualityComparerBuilder
    {
        private EqualityComparerBuilder()
        {
        }


        public static IEqualityComparer<TElement> By<TElement, T>(Func<TElement, T> selector, IEqualityComparer<T> comparer = null)
        {
            return new SelectorEqualityComparer<TElement, T>(selector, comparer);
        }


        internal sealed class SelectorEqualityComparer<T, TProjection> : IEqualityComparer<T>
        {
            public SelectorEqualityComparer(Func<T, TProjection> selector, IEqualityComparer<TProjection> comparer = null)
            {
                this.selector = selector ?? throw new ArgumentNullException(nameof(selector));
                this.comparer = comparer ?? EqualityComparer<TProjection>.Default;
            }

            public bool Equals(T x, T y)
            {
                if (ReferenceEquals(x, y))
                    return true;

                // The reference check above already caught the case of two nulls, so a single null
                // side is unequal and the selector never receives null here.
                if (x == null || y == null)
                    return false;

                var xProjection = selector(x);
                var yProjection = selector(y);

                return comparer.Equals(xProjection, yProjection);
            }

            /// <summary>
            /// Unlike Equals, this has no null guard: the selector receives o as it is, so it must
            /// cope with null if null elements are hashed.
            /// </summary>
            public int GetHashCode(T o)
            {
                var projection = selector(o);
                return comparer.GetHashCode(projection);
            }


            private readonly Func<T, TProjection> selector;
            private readonly IEqualityComparer<TProjection> comparer;
        }
    }
}
