using CyroRex.Math.Resources;
using System;

namespace CyroRex.Math.Helpers {
    public static class IntervalValueTypeHelper {
        /// <summary>
        /// Try parses string of symbols next to interval values  (eg. <c>()</c>, <c>[...]</c>) and returns <see cref="IntervalValueType"/>
        /// </summary>
        /// <param name="intervalValueTypeNotation">String of symbols (eg. <c>()</c>, <c>[...]</c>)</param>
        /// <param name="position">Position where symbols  are.</param>
        /// <param name="result">Parsed <see cref="IntervalValueType"/> of symbols.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">Thrown when <paramref name="intervalValueTypeNotation"/> is <c>null</c> or <see cref="string.Empty"/>.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown when <paramref name="intervalValueTypeNotation"/> has more than one character.</exception>
        /// <exception cref="NotSupportedException">Thrown when argument <paramref name="position"/> is not existing <see cref="IntervalNotationPosition"/></exception>
        public static bool TryParse(string intervalValueTypeNotation, IntervalNotationPosition position, out IntervalValueType result) {
            // TryParse still throws on a null, empty or longer string; only an unknown single
            // symbol gives false.
            if (string.IsNullOrEmpty(intervalValueTypeNotation)) {
                throw new ArgumentException(Messages.ValueCanNotBeEmpty, nameof(intervalValueTypeNotation));
            }
            if (intervalValueTypeNotation.Length != 1) {
                throw new ArgumentOutOfRangeException(string.Format(Messages.ValueMustHaveLengthOf, 1), nameof(intervalValueTypeNotation));
            }
            return TryParse(intervalValueTypeNotation[0], position, out result);
        }


        /// <summary>
        /// Parses string of symbols next to interval values (eg. <c>()</c>, <c>[...]</c>) and returns <see cref="IntervalValueType"/>
        /// </summary>
        /// <param name="intervalValueTypeNotation">String of symbols (eg. <c>()</c>, <c>[...]</c>)</param>
        /// <param name="position">Position where symbols  are.</param>
        /// <returns>Parsed <see cref="IntervalValueType"/> of symbols.</returns>
        /// <exception cref="ArgumentException">Thrown when <paramref name="intervalValueTypeNotation"/> is <c>null</c> or <see cref="string.Empty"/>.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown when <paramref name="intervalValueTypeNotation"/> has more than one character.</exception>
        /// <exception cref="NotSupportedException">Thrown when argument <paramref name="position"/> is not existing <see cref="IntervalNotationPosition"/></exception>
        /// <exception cref="FormatException">When <paramref name="intervalValueTypeNotation"/> is not in correct format.</exception>
        public static IntervalValueType Parse(string intervalValueTypeNotation, IntervalNotationPosition position) {
            if (string.IsNullOrEmpty(intervalValueTypeNotation)) {
                throw new ArgumentException(Messages.ValueCanNotBeEmpty, nameof(intervalValueTypeNotation));
            }
            if (intervalValueTypeNotation.Length != 1) {
                throw new ArgumentOutOfRangeException(string.Format(Messages.ValueMustHaveLengthOf, 1), nameof(intervalValueTypeNotation));
            }
            return Parse(intervalValueTypeNotation[0], position);
        }

        /// <summary>
        /// Parses a char of symbol next to interval value (eg. <c>(</c>, <c>[</c>) and returns <see cref="IntervalValueType"/>
        /// </summary>
        /// <param name="intervalValueTypeNotation">String of symbols (eg. <c>(</c>, <c>[</c>)</param>
        /// <param name="position">Position where symbols  are.</param>
        /// <param name="result">Parsed <see cref="IntervalValueType"/> of symbols.</param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException">Thrown when argument <paramref name="position"/> is not existing <see cref="IntervalNotationPosition"/></exception>
        public static bool TryParse(char intervalValueTypeNotation, IntervalNotationPosition position, out IntervalValueType result) {
            // An unknown position throws instead of returning false, so TryParse can still throw.
            switch (position) {
                case IntervalNotationPosition.Left:
                switch (intervalValueTypeNotation) {
                    case '(':
                    // A reversed bracket on the left, as in ]a, b[, also marks an open end.
                    case ']':
                    result = IntervalValueType.Exclusive;
                    return true;

                    // Angle brackets are read as closed ends, just like square brackets.
                    case '<':
                    case '[':
                    result = IntervalValueType.Inclusive;
                    return true;

                    default:
                    // The result is only a placeholder when false is returned; callers must check
                    // the return value.
                    result = IntervalValueType.Inclusive;
                    return false;
                }

                case IntervalNotationPosition.Right:
                switch (intervalValueTypeNotation) {
                    case ')':
                    // A reversed bracket on the right, as in ]a, b[, marks an open end, so '[' and
                    // ']' change meaning with the side they are on.
                    case '[':
                    result = IntervalValueType.Exclusive;
                    return true;

                    case '>':
                    case ']':
                    result = IntervalValueType.Inclusive;
                    return true;

                    default:
                    result = IntervalValueType.Inclusive;
                    return false;
                }

                default:
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Parses a char of symbol next to interval value (eg. <c>(</c>, <c>[</c>) and returns <see cref="IntervalValueType"/>
        /// </summary>
        /// <param name="intervalValueTypeNotation">String of symbols (eg. <c>(</c>, <c>[</c>)</param>
        /// <param name="position">Position where symbols  are.</param>
        /// <returns>Parsed <see cref="IntervalValueType"/> of symbols.</returns>
        /// <exception cref="NotSupportedException">Thrown when argument <paramref name="position"/> is not existing <see cref="IntervalNotationPosition"/></exception>
        /// <exception cref="FormatException">When <paramref name="intervalValueTypeNotation"/> is not in correct format.</exception>
        public static IntervalValueType Parse(char intervalValueTypeNotation, IntervalNotationPosition position) {
            // Parse is built on TryParse, so any symbol added there is accepted here too.
            if(TryParse(intervalValueTypeNotation, position, out var result)) {
                return result;
            } else {
                throw new FormatException(Messages.InvalidIntervalNotation);
            }
        }
    }
}
