/*
 * Combines any number of values into one hash by feeding each, in argument order, into a
 * System.HashCode; Add calls can be chained, and Build returns the combined result.
 */
using System;

namespace CyroRex.Portos.Core.Builders
{
    internal sealed class HashCodeBuilder
    {
        public HashCodeBuilder(params object[] objects)
        {
            Add(objects);
        }

        private HashCode hashCode;


        public HashCodeBuilder Add(params object[] objects)
        {
            // A null params array adds nothing, and the builder is still returned for chaining.
            if (objects != null)
            {
                foreach (var o in objects)
                {
                    hashCode.Add(o);
                }
            }

            return this;
        }

        public int Build()
        {
            return hashCode.ToHashCode();
        }
    }
}
