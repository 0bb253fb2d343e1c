/*
 * Text value for a cash register location, accepted only when it is 1 to 255 characters long and
 * has no control characters. Implicit conversions map null to null in both directions.
 */
namespace WellaLio.Core.Data
{
    using System;
    using System.Linq;

    public sealed class CashRegisterOtherLocation : Text
    {
        public const byte MinLength = 1;
        public const byte MaxLength = 255;

        public CashRegisterOtherLocation(string value)
            : base(value)
        {
            if (value is null) throw new ArgumentNullException(nameof(value));

            Validate(value);
        }

        /// <summary>
        /// char.IsControl also rejects line breaks and tabs, so the value must be single-line text.
        /// </summary>
        public static bool IsValid(string? value) => value is not null
            && value.Length >= MinLength && value.Length <= MaxLength
            && value.All(c => !char.IsControl(c));

        private static void Validate(string value)
        {
            if (!IsValid(value)) throw new ArgumentException($"Value '{ value }' is invalid.", nameof(value));
        }

        public static implicit operator CashRegisterOtherLocation?(string? value)
        {
            // Only this conversion turns null into null; calling the constructor with null throws.
            if (value is null) return null;

            return new CashRegisterOtherLocation(value!);
        }

        public static implicit operator string?(CashRegisterOtherLocation? location) => location?.Value;
    }
}
