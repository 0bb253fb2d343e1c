/*
 * Text alias of 1 to 50 characters, with no restriction on which characters appear. Null converts
 * to null both ways, and CreateCopy builds a fresh instance that is validated again.
 */
namespace WellaLio.Core.Data
{
    using System;

    public sealed class CertificateAlias : Text
    {
        public const byte MinLength = 1;
        public const byte MaxLength = 50;

        public CertificateAlias(string alias) : base(alias) => Validate(alias);

        public static implicit operator CertificateAlias?(string? name)
        {
            if (name is null) return null;

            return new CertificateAlias(name);
        }
        public static implicit operator string?(CertificateAlias? paymentName) => paymentName?.Value;

        private static void Validate(string value)
        {
            if (!IsValid(value)) throw new ArgumentException($"Value '{ value }' is not valid { nameof(CertificateAlias) }.", nameof(value));
        }
        /// <summary>
        /// Length is counted in UTF-16 code units, so a character outside the Basic Multilingual
        /// Plane uses two of the 50.
        /// </summary>
        public static bool IsValid(string? name) => name is not null && name.Length >= MinLength && name.Length <= MaxLength;

        internal CertificateAlias CreateCopy() => new CertificateAlias(Value);
    }
}
