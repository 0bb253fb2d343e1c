using System.Collections;
using System.Collections.Generic;

namespace CyroRex.NData.Comparers
{
    /// <summary>
    /// Compares filter values and arguments with their own Equals; two nulls are equal.
    /// </summary>
    public sealed class DefaultEqualityComparer : IEqualityComparer, IEqualityComparer<object>
    {
        public static readonly DefaultEqualityComparer Instance = new DefaultEqualityComparer();

        private DefaultEqualityComparer()
        {
        }

        public new bool Equals(object x, object y) => object.Equals(x, y);

        public int GetHashCode(object obj) => obj?.GetHashCode() ?? 0;
    }
}
