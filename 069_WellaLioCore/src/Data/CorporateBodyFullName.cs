/*
 * Text name of 1 to 1024 characters, checked in the constructor after the base Text receives the
 * value. Implicit conversions map null to null, and CreateCopy rebuilds the name through the
 * validating constructor.
 */
namespace WellaLio.Core.Data
{
    using System;

    public sealed class CorporateBodyFullName : Text
    {
        /// <summary>
        /// The 1024 maximum exceeds a byte's range of 255, so these limits are ushort.
        /// </summary>
        public const ushort MinLength = 1;
        public const ushort MaxLength = 1024;

        public CorporateBodyFullName(string name) : base(name) => Validate(name);

        private static void Validate(string value)
        {
            if (!IsValid(value)) throw new ArgumentException($"Value '{ value }' is not valid { nameof(CorporateBodyFullName) }.", nameof(value));
        }

        public static bool IsValid(string? name) => name is not null && name.Length >= MinLength && name.Length <= MaxLength;

        public static implicit operator CorporateBodyFullName?(string? name)
        {
            if (name is null) return null;

            return new CorporateBodyFullName(name);
        }

        public static implicit operator string?(CorporateBodyFullName? name) => name?.Value;

        internal CorporateBodyFullName CreateCopy() => new CorporateBodyFullName(Value);
    }
}
