/*
 * Keeps graph vertices in a list and hands back one that matches a predicate, building and
 * appending a new vertex only when none matches.
 */
namespace CyroRex.Portos.Core.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CyroRex.StronglyConnectedComponents;

    internal sealed class VertexCache<T> : List<Vertex<T>>
    {
        public Vertex<T> GetOrCreate(Func<Vertex<T>, bool> predicate, Func<Vertex<T>> vertexFactory)
        {
            if (vertexFactory == null)
            {
                throw new ArgumentNullException(nameof(vertexFactory));
            }

            // A linear scan; when several vertices satisfy the predicate, the first one wins.
            var vertex = this.FirstOrDefault(predicate);

            if (vertex is null)
            {
                vertex = vertexFactory();
                this.Add(vertex);
            }

            return vertex;
        }
    }
}
