using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.NData.Operations
{
    /// <summary>
    /// Base of filter operations: the value type the operation tests and its arguments. Two
    /// operations are equal when name, value type and arguments match.
    /// </summary>
    public abstract class QueryModelFilterOperationBase : IEquatable<QueryModelFilterOperationBase>
    {
        private IReadOnlyList<object> args;

        protected QueryModelFilterOperationBase(Type valueType) : this(valueType, Array.Empty<object>())
        {
        }

        protected QueryModelFilterOperationBase(Type valueType, object[] args)
        {
            ValueType = valueType ?? throw new ArgumentNullException(nameof(valueType));
            // Arguments may be empty but never null, since Equals and GetHashCode read them
            // unchecked.
            Args = args ?? throw new ArgumentNullException(nameof(args));
        }

        public abstract string OperationName { get; }

        public Type ValueType { get; }

        public IReadOnlyList<object> Args
        {
            get => args;
            protected set => args = value ?? throw new ArgumentNullException(nameof(value));
        }

        /// <summary>
        /// Operations of different subclasses are equal when name, value type and arguments match.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as QueryModelFilterOperationBase);

        public bool Equals(QueryModelFilterOperationBase other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Arguments are compared element by element with Equals, and their order matters.
            return other != null
                && OperationName == other.OperationName
                && ValueType == other.ValueType
                && Args.SequenceEqual(other.Args);
        }

        /// <summary>
        /// Only the argument count is hashed. Equal operations always hash alike, and operations
        /// that differ only in argument values share a hash but stay unequal.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(OperationName, ValueType, Args.Count);
    }
}
