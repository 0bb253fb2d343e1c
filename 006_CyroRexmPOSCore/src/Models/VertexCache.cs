using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.StronglyConnectedComponents;

namespace CyroRex.mPOS.Core.Models
{
    /// <summary>
    /// Linear cache: lookups scan the whole list, so cost grows with vertex count, and duplicates
    /// are only avoided if callers use consistent predicates.
    /// </summary>
    internal sealed class VertexCache<T> : List<Vertex<T>>
    {
        /// <summary>
        /// Retrieves vertex which matches the given <paramref name="predicate"/> or creates a new one.
        /// </summary>
        /// <param name="predicate">Predicate which will try to find specific vertex in cache</param>
        /// <param name="vertexFactory">Factory which will be used to create new vertex when it is not found by the predicate.</param>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="vertexFactory"/> is null.</exception>
        public Vertex<T> GetOrCreate(Func<Vertex<T>, bool> predicate, Func<Vertex<T>> vertexFactory)
        {
            if (vertexFactory == null)
            {
                throw new ArgumentNullException(nameof(vertexFactory));
            }
            
            // A null predicate is not checked here and is left to FirstOrDefault to reject.
            var vertex = this.FirstOrDefault(predicate);

            if (vertex == null)
            {
                vertex = vertexFactory();
                // The created vertex is added unconditionally, so the next call with a matching
                // predicate returns this same instance.
                this.Add(vertex);
            }

            return vertex;
        }
    }
}
