/*
 * Recursively checks whether a value is reachable through a vertex's dependencies, without
 * matching the vertex's own value. It keeps no visited set, so it ends only on acyclic
 * dependencies.
 */
using System;
using System.Linq;
using CyroRex.StronglyConnectedComponents;

namespace CyroRex.Portos.Link.Modules.Plus.Models;

internal static class VertexExtensions
{
    public static bool IsDependentOn<T>(this Vertex<T> vertex, T value)
    where T : IEquatable<T>
    {
        return vertex.Dependencies.Any(i => i.Value.Equals(value) || i.IsDependentOn(value));
    }
}
