/*
 * Defines a set of error codes as a value type that pairs a name with an integer, with lookups by
 * name, by value, or by either from a string. Each code is built by the private constructor, which
 * passes it to ErrorCodes, and FromName, FromValue and TryParse all do their lookups through that
 * same ErrorCodes class. Two codes are equal only when both their names, compared ordinally, and
 * their values match.
 */
using System;

namespace CyroRex.Portos.API
{
    public struct ErrorCode : IEquatable<ErrorCode>
    {
        /// <summary>
        /// Only the static fields at the end of this struct call this constructor, and it rejects a
        /// null or empty name before anything is stored.
        /// </summary>
        private ErrorCode(string name, int value)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Value can not be null or empty.", nameof(name));
            }

            Name = name;
            Value = value;

            if (this != default(ErrorCode))
            {
                ErrorCodes.Add(this);
            }
        }

        public string Name { get; }

        public int Value { get; }

        /// <summary>
        /// Throws InvalidOperationException instead of returning a default code when ErrorCodes
        /// finds no match; TryParse is the non-throwing path.
        /// </summary>
        public static ErrorCode FromName(string name)
        {
            if (!ErrorCodes.TryFindByName(
                name,
                out var item))
            {
                throw new InvalidOperationException($"Item with name '{name}' does not exist.");
            }

            return item;
        }

        public static ErrorCode FromValue(int value)
        {
            if (!ErrorCodes.TryFindByValue(
                value,
                out var item))
            {
                throw new InvalidOperationException($"Item with value '{value}' does not exist.");
            }

            return item;
        }

        public static bool TryParse(string nameOrValue, out ErrorCode code)
        {
            return ErrorCodes.TryParse(nameOrValue, out code);
        }

        public override int GetHashCode()
        {
            var hash = new HashCode();
            // Hashing the name with the ordinal comparer keeps hash codes consistent with Equals,
            // which also compares names ordinally.
            hash.Add(Name, StringComparer.Ordinal);
            hash.Add(Value);
            return hash.ToHashCode();
        }

        public override bool Equals(object obj)
        {
            return obj is ErrorCode item && Equals(item);
        }

        public bool Equals(ErrorCode other)
        {
            return Equals(this, other);
        }

        public static bool Equals(ErrorCode first, ErrorCode second)
        {
            return StringComparer.Ordinal.Equals(first.Name, second.Name) && first.Value == second.Value;
        }

        public static bool operator ==(ErrorCode first, ErrorCode second)
        {
            return Equals(first, second);
        }

        public static bool operator !=(ErrorCode first, ErrorCode second)
        {
            return !(first == second);
        }

        public override string ToString()
        {
            return Name;
        }
        /// <summary>
        /// Each name comes from nameof, so Name and ToString give the field's own identifier; for
        /// example, Unauthorized has Value 2.
        /// </summary>
        public static readonly ErrorCode Unauthenticated = new ErrorCode(
            nameof(Unauthenticated),
            1);

        public static readonly ErrorCode Unauthorized = new ErrorCode(
            nameof(Unauthorized),
            2);

        public static readonly ErrorCode ValidationFailed = new ErrorCode(
            nameof(ValidationFailed),
            3);

        public static readonly ErrorCode LicenseExpired = new ErrorCode(
            nameof(LicenseExpired),
            4);

        public static readonly ErrorCode ResourceLocked = new ErrorCode(
            nameof(ResourceLocked),
            5);

        public static readonly ErrorCode ResourceVersionMismatch = new ErrorCode(
            nameof(ResourceVersionMismatch),
            6);
    }
}
