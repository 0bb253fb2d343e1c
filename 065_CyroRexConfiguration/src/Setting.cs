/*
 * Holds an optional setting value together with a flag recording whether it was explicitly set. An
 * unset instance carries default(T), which the constructor enforces, so default(Setting<T>) is
 * itself a valid unset setting. The IsSetAndNotDefault, IsUnsetOrDefault, Ensure and callback
 * helpers all reduce to one check: either unset, or set but equal to default under an optional
 * comparer. Equality and hashing include the set flag, while ordering looks only at Value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Configuration
{
    [DebuggerDisplay("{Value}{IsSet ? \" ✅\" : \"\"}")]
    public readonly struct Setting<T> : ISetting, IEquatable<Setting<T>>, IComparable<Setting<T>>, IComparable
    {
        /// <summary>
        /// Kept apart from Value because a set value may equal default(T); for example a set 0 and
        /// an unset int both hold 0.
        /// </summary>
        private readonly bool isSet;

        /// <summary>
        /// Rejects isSet false with a non-default value, compared with
        /// EqualityComparer&lt;T&gt;.Default, so new Setting&lt;int&gt;(false, 3) throws while
        /// (false, 0) is accepted. A set value may be anything, default included.
        /// </summary>
        public Setting(bool isSet, [MaybeNull] T value)
        {
            if (!isSet)
            {
                if (!Equals(value, default(T)))
                {
                    throw new ArgumentException("Default value expected.", nameof(value));
                }
            }
            this.isSet = isSet;
            Value = value;
        }

        [MemberNotNullWhen(true, nameof(Value))]
        public bool IsSet => isSet;

        public T Value { get; }

        // Provides type access (metadata) in setting objects for value type. 
        public Type ValueType => typeof(T);

        public void EnsureIsSetAndNotDefault() => EnsureIsSetAndNotDefault(null);

        public void EnsureIsSetAndNotDefault(IEqualityComparer<T> comparer)
        {
            if (!IsSetAndNotDefault(comparer))
            {
                throw new InvalidOperationException("Value is not set.");
            }
        }

        public bool IsSetAndNotDefault([NotNullWhen(true)] out T value) => IsSetAndNotDefault(null, out value);

        /// <summary>
        /// Out receives Value only when the setting is set and not default, and default(T)
        /// otherwise.
        /// </summary>
        public bool IsSetAndNotDefault(IEqualityComparer<T> comparer, [NotNullWhen(true)] out T value)
        {
            if (IsSetAndNotDefault(comparer))
            {
                value = Value;
                return true;
            }
            value = default;
            return false;
        }

        public bool IsSetAndNotDefault() => IsSetAndNotDefault(null);

        public bool IsSetAndNotDefault(IEqualityComparer<T> comparer) => !IsUnsetOrDefault(comparer);

        public bool IsUnsetOrDefault() => IsUnsetOrDefault(null);

        /// <summary>
        /// A null comparer falls back to EqualityComparer&lt;T&gt;.Default. Example for int: unset
        /// gives true, set 0 gives true, set 5 gives false.
        /// </summary>
        public bool IsUnsetOrDefault(IEqualityComparer<T> comparer)
        {
            if (IsSet)
            {
                return (comparer ?? EqualityComparer<T>.Default).Equals(Value, default);
            }
            return true;
        }

        public delegate void IfIsSetAndNotNullCallback([DisallowNull] T value);
        public delegate void IfIsSetCallback(T value);

        /// <summary>
        /// Runs the callback for any set value, including a set default or null, while
        /// IfIsSetAndNotDefault skips those.
        /// </summary>
        public void IfIsSet(IfIsSetCallback callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            if (IsSet)
            {
                callback.Invoke(Value);
            }
        }

        public void IfIsSetAndNotDefault(IfIsSetAndNotNullCallback callback) => IfIsSetAndNotDefault(callback, null);

        public void IfIsSetAndNotDefault(IfIsSetAndNotNullCallback callback, IEqualityComparer<T> comparer)
        {
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            if (IsSetAndNotDefault(comparer, out var value))
            {
                callback.Invoke(value);
            }
        }

        /// <summary>
        /// Ordering compares Value alone and ignores IsSet, so an unset int and a set 0 compare as
        /// 0 even though Equals says they differ.
        /// </summary>
        int IComparable<Setting<T>>.CompareTo(Setting<T> other) => Comparer<T>.Default.Compare(Value, other.Value);

        /// <summary>
        /// Unboxing obj throws InvalidCastException for any other type and NullReferenceException
        /// for null.
        /// </summary>
        int IComparable.CompareTo(object obj) => Comparer<T>.Default.Compare(Value, ((Setting<T>)obj).Value);

        /// <summary>
        /// A plain T always becomes a set Setting, even when it equals default(T).
        /// </summary>
        public static implicit operator Setting<T>(T value) => new Setting<T>(true, value);

        /// <summary>
        /// Returns Value without checking IsSet, so an unset Setting converts to default(T).
        /// </summary>
        public static implicit operator T(Setting<T> setting) => setting.Value;

        object ISetting.Value => Value;

        public override bool Equals(object obj)
        {
            if (obj is Setting<T> other)
            {
                return this.Equals(other);
            }
            return false;
        }

        public bool Equals(Setting<T> other) => Equals(this, other);

        public static bool Equals(Setting<T> first, Setting<T> second)
        {
            // The flag and the value must both match, with the value compared by
            // EqualityComparer<T>.Default.
            return first.IsSet == second.IsSet
                && Equals(first.Value, second.Value);
        }

        private static bool Equals(T first, T second) => EqualityComparer<T>.Default.Equals(first, second);

        public override int GetHashCode()
        {
            // Includes IsSet so that hashing stays consistent with Equals.
            return HashCode.Combine(IsSet, Value);
        }

        public static bool operator ==(Setting<T> left, Setting<T> right) => left.Equals(right);

        public static bool operator !=(Setting<T> left, Setting<T> right) => !(left == right);
    }
}
