namespace CyroRex.mPOS.Core.Builders
{
    /// <summary>
    /// Helper class to generate a hash from single or multiple values.
    /// </summary>
    /// <remarks>Implementation is based on: http://stackoverflow.com/questions/263400/what-is-the-best-algorithm-for-an-overridden-system-object-gethashcode/263416#263416</remarks>
    internal sealed class HashCodeBuilder
    {
        // Private Fields 

        private int hash;

        // Constructors 

        public HashCodeBuilder(params object[] objects)
        {
            // The seed and the multiplier 16777619 are the 32-bit FNV offset basis and prime. A
            // builder with no values returns this seed.
            hash = unchecked((int)2166136261);
            AddObjects(objects);
        }

        // Public Methods 

        /// <summary>
        /// Adds the specified value to the hash.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The builder.</returns>
        public HashCodeBuilder Add(int value)
        {
            unchecked
            {
                // Wraps on overflow by design; the order of Add calls changes the result.
                hash = (hash * 16777619) ^ value;
            }

            return this;
        }

        /// <summary>
        /// Adds an object value to the hash.
        /// </summary>
        /// <remarks>If <paramref name="o" /> is null, <c>0</c> is added.</remarks>
        /// <param name="o">The object.</param>
        /// <returns>The builder.</returns>
        public HashCodeBuilder AddObject(object o)
        {
            // A null object adds 0, so it still moves the hash: (seed*16777619)^0 differs from the
            // bare seed.
            return Add((o != null) ? o.GetHashCode() : 0);
        }

        /// <summary>
        /// Adds multiple object values to the hash.
        /// </summary>
        /// <param name="objects">An array of objects.</param>
        /// <returns>The builder.</returns>
        public HashCodeBuilder AddObjects(params object[] objects)
        {
            // A null array adds nothing; a single null element still goes through AddObject as 0.
            if (objects != null)
            {
                foreach (var o in objects)
                {
                    AddObject(o);
                }
            }

            return this;
        }

        /// <summary>
        /// Builds the hash code from the values added.
        /// </summary>
        /// <returns>The hash code.</returns>
        public int Build() => hash;
    }
}
