using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Text;

#if NETCOREAPP
using System.Runtime.CompilerServices;
#endif

namespace App.Device
{
    internal sealed class BiMap<TLeft, TRight> : IEquatable<BiMap<TLeft, TRight>>
    {
        private readonly ImmutableDictionary<TLeft, TRight> _leftToRight;
        private readonly ImmutableDictionary<TRight, TLeft> _rightToLeft;

        private Type EqualityContract => typeof(BiMap<TLeft, TRight>);

        internal BiMap(ImmutableDictionary<TLeft, TRight> leftToRight, ImmutableDictionary<TRight, TLeft> rightToLeft)
        {
            _leftToRight = leftToRight;
            _rightToLeft = rightToLeft;
        }

        public bool TryGetLeft(TRight right, out TLeft left) =>
            _rightToLeft.TryGetValue(right, out left);

        public bool TryGetRight(TLeft left, out TRight right) =>
            _leftToRight.TryGetValue(left, out right);

        public TLeft this[TRight right] =>
            _rightToLeft[right];

        public TRight this[TLeft left] =>
            _leftToRight[left];

        public IReadOnlyDictionary<TLeft, TRight> LeftToRight =>
            _leftToRight;

        public IReadOnlyDictionary<TRight, TLeft> RightToLeft =>
            _rightToLeft;

        /// <inheritdoc/>
        public override string ToString()
        {
            StringBuilder builder = new();

            builder.Append('{');
            if (PrintMembers(builder))
            {
                builder.Append(' ');
            }
            builder.Append('}');

            return builder.ToString();
        }

        private bool PrintMembers(StringBuilder builder)
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();

            builder.Append($"LeftToRight = {LeftToRight}, RightToLeft = {RightToLeft}");

            return true;
        }

        public static bool operator !=(BiMap<TLeft, TRight>? left, BiMap<TLeft, TRight>? right)
            => !(left == right);

        public static bool operator ==(BiMap<TLeft, TRight>? left, BiMap<TLeft, TRight>? right)
            => (object?)left == right || (left is not null && left.Equals(right));

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return (EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295
                    + EqualityComparer<ImmutableDictionary<TLeft, TRight>>.Default.GetHashCode(_leftToRight)) * -1521134295
                    + EqualityComparer<ImmutableDictionary<TRight, TLeft>>.Default.GetHashCode(_rightToLeft);
        }

        /// <inheritdoc/>
        public override bool Equals(object? obj)
            => Equals(obj as BiMap<TLeft, TRight>);

        /// <inheritdoc/>
        public bool Equals(BiMap<TLeft, TRight>? other)
        {
            return (object?)this == other || (other is not null && EqualityContract == other.EqualityContract && EqualityComparer<ImmutableDictionary<TLeft, TRight>>.Default.Equals(_leftToRight, other._leftToRight) && EqualityComparer<ImmutableDictionary<TRight, TLeft>>.Default.Equals(_rightToLeft, other._rightToLeft));
        }

        public BiMap<TLeft, TRight> Clone()
            => new(this);

        private BiMap(BiMap<TLeft, TRight> original)
        {
            _leftToRight = original._leftToRight;
            _rightToLeft = original._rightToLeft;
        }
    }

    /// <summary>
    /// Provides mutable bidirectional dictionary.
    /// </summary>
    internal sealed class BiMapBuilder<TRight>
    {
        private readonly Dictionary<Type, TRight> _leftToRight;
        private readonly Dictionary<TRight, Type> _rightToLeft;

        /// <exception cref="InvalidOperationException">
        /// Thrown when given type <typeparamref name="T"/> or <paramref name="right"/> already added.
        /// </exception>
        public BiMapBuilder<TRight> Bind<T>(TRight right)
        {
            Type left = typeof(T);

            if (_leftToRight.ContainsKey(left))
            {
                throw new InvalidOperationException($"Duplicate key in the left side of the bidirectional dictionary: {left}");
            }

            if (_rightToLeft.ContainsKey(right))
            {
                throw new InvalidOperationException($"Duplicate key in the right side of the bidirectional dictionary: {right}");
            }

            _leftToRight.Add(left, right);
            _rightToLeft.Add(right, left);

            return this;
        }

        /// <summary>
        /// Creates new immutable <see cref="BiMap{TLeft, TRight}"/> from current <see cref="BiMapBuilder{TRight}"/> instance.
        /// </summary>
        /// <returns>
        /// New immutable <see cref="BiMap{TLeft, TRight}"/> instance.
        /// </returns>
        public BiMap<Type, TRight> Build() =>
            new(
                _leftToRight.ToImmutableDictionary(),
                _rightToLeft.ToImmutableDictionary()
                );

        /// <summary>
        /// Initializes a new instance of the <see cref="BiMapBuilder{TRight}"/> class.
        /// </summary>
        public BiMapBuilder()
        {
            _leftToRight = new();
            _rightToLeft = new();
        }
    }
}
