using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.StronglyConnectedComponents
{
    /// <summary>
    /// A vertex of a directed graph: a value and the vertices it depends on.
    /// </summary>
    public class Vertex<T>
    {
        public Vertex()
        {
            this.Dependencies = new List<Vertex<T>>();
        }

        public Vertex(T value) : this()
        {
            this.Value = value;
        }

        public T Value { get; set; }

        public ICollection<Vertex<T>> Dependencies { get; set; }

        /// <summary>
        /// -1 marks unvisited; DetectCycle resets it for every listed vertex before a run.
        /// </summary>
        internal int Index { get; set; } = -1;

        /// <summary>
        /// Smallest Index reachable while on the stack; equal to Index only at the root of a
        /// component.
        /// </summary>
        internal int LowLink { get; set; }
    }

    /// <summary>
    /// The vertices of one strongly connected component.
    /// </summary>
    public class StronglyConnectedComponent<T> : IEnumerable<Vertex<T>>
    {
        private readonly List<Vertex<T>> vertices = new List<Vertex<T>>();

        public void Add(Vertex<T> vertex) => this.vertices.Add(vertex);

        /// <summary>
        /// More than one vertex, or a single vertex that depends on itself.
        /// </summary>
        public bool IsCycle => this.vertices.Count > 1
            || (this.vertices.Count == 1 && this.vertices[0].Dependencies.Contains(this.vertices[0]));

        public IEnumerator<Vertex<T>> GetEnumerator() => this.vertices.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
    }

    /// <summary>
    /// The strongly connected components of a graph.
    /// </summary>
    public class StronglyConnectedComponentList<T> : IEnumerable<StronglyConnectedComponent<T>>
    {
        private readonly List<StronglyConnectedComponent<T>> components = new List<StronglyConnectedComponent<T>>();

        public void Add(StronglyConnectedComponent<T> component) => this.components.Add(component);

        public IEnumerator<StronglyConnectedComponent<T>> GetEnumerator() => this.components.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
    }

    /// <summary>
    /// Finds the strongly connected components of a graph with Tarjan's algorithm.
    /// </summary>
    public class StronglyConnectedComponentFinder<T>
    {
        private StronglyConnectedComponentList<T> components;
        private Stack<Vertex<T>> stack;
        private int index;

        /// <summary>
        /// Each component is added only after every component it depends on. For A→B, B→A, B→C the
        /// result is {C} then {B, A}.
        /// </summary>
        public StronglyConnectedComponentList<T> DetectCycle(IEnumerable<Vertex<T>> graph)
        {
            this.components = new StronglyConnectedComponentList<T>();
            this.stack = new Stack<Vertex<T>>();
            this.index = 0;

            var vertices = graph.ToList();
            // Reset first so the same vertices can go through another run; vertices reached only
            // through Dependencies are visited but not reset.
            foreach (var vertex in vertices)
            {
                vertex.Index = -1;
            }

            foreach (var vertex in vertices)
            {
                // Skips vertices already reached through an earlier vertex's dependencies.
                if (vertex.Index < 0)
                {
                    this.StrongConnect(vertex);
                }
            }

            return this.components;
        }

        private void StrongConnect(Vertex<T> vertex)
        {
            vertex.Index = this.index;
            vertex.LowLink = this.index;
            this.index++;
            this.stack.Push(vertex);

            // Recursion depth grows with the longest chain of unvisited dependencies.
            foreach (var dependency in vertex.Dependencies)
            {
                if (dependency.Index < 0)
                {
                    this.StrongConnect(dependency);
                    vertex.LowLink = System.Math.Min(vertex.LowLink, dependency.LowLink);
                }
                else if (this.stack.Contains(dependency))
                {
                    // Only a dependency still on the stack is on the current search path; one
                    // already in a finished component leaves LowLink unchanged.
                    vertex.LowLink = System.Math.Min(vertex.LowLink, dependency.Index);
                }
            }

            if (vertex.LowLink == vertex.Index)
            {
                var component = new StronglyConnectedComponent<T>();
                Vertex<T> member;
                // Pops down to and including this root; members come out in reverse push order.
                do
                {
                    member = this.stack.Pop();
                    component.Add(member);
                }
                while (member != vertex);

                this.components.Add(component);
            }
        }
    }
}
