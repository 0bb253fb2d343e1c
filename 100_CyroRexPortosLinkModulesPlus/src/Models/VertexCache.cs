/*
 * GetOrCreate returns the first stored vertex the predicate accepts. If none matches, it builds a
 * vertex with the factory and stores it, so later lookups with the same predicate return that same
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.StronglyConnectedComponents;

namespace CyroRex.Portos.Link.Modules.Plus.Models;


internal sealed class VertexCache<T> : List<Vertex<T>>
{
    public Vertex<T> GetOrCreate(Func<Vertex<T>, bool> predicate, Func<Vertex<T>> vertexFactory)
    {
        if (vertexFactory is null) throw new System.ArgumentNullException(nameof(vertexFactory));

        Vertex<T>? vertex = this.FirstOrDefault(predicate);
        if (vertex is null)
        {
            vertex = vertexFactory();
            this.Add(vertex);
        }
        return vertex;
    }
}
