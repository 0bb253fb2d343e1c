using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using WellaLio;

namespace Keys {
    [DebuggerDisplay("{" + nameof(_value) + "}")]
    internal sealed class NonEmptyString: IComparable<NonEmptyString>, IEquatable<NonEmptyString>, IDeepCloneable<NonEmptyString>, IDeepCloneable, ICloneable {
        private readonly string _value;
        public NonEmptyString(string s) {
            // Null and empty input are both rejected, so _value is never empty afterwards.
            if(String.IsNullOrEmpty(s)) {
                throw new ArgumentNullException(Messages.Strings.x());
            }
            _value = s;
        }
        public override int GetHashCode()
            => _value.GetHashCode();
        public override bool Equals([AllowNull] Object obj)
            => Equals(obj as NonEmptyString);
        public bool Equals([AllowNull] NonEmptyString other) {
            if(ReferenceEquals(this, other)) {
                return true;
            }
            // Ordinal comparison matches string hashing, so equal values hash alike.
            return other != null && String.Equals(_value, other._value, StringComparison.Ordinal);
        }
        public int CompareTo([AllowNull] NonEmptyString other)
            => String.Compare(_value, other?._value, StringComparison.InvariantCulture);
        /// <summary>
        /// this converts to its string through the implicit operator, so the string constructor
        /// builds the copy.
        /// </summary>
        public NonEmptyString DeepClone() => new(this);
        public Object Clone() => DeepClone();
        Object IDeepCloneable.DeepClone() => DeepClone();

        [return: NotNullIfNotNull("value")]
        public static implicit operator string(NonEmptyString s) => s == null ? null : s._value;
        public override string ToString() => _value;
    }
}
