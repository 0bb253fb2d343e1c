/*
 * Gathers length limits for organization, subdomain, address, expose user, API key and user
 * fields, plus the pattern subdomain names must match.
 */
using System.Text.RegularExpressions;

namespace CyroRex.Expose.Net.Licensing;

public class Validators
{
    public static class Organization
    {
        public const int CountryMaxLength = 3;
        public const int NameMaxLength = 128;
        public const int EmailMaxLength = 320;
        public const int PhoneMaxLength = 15;
        public const int CrnMinLength = 6;
        public const int CrnMaxLength = 12;
        /// <summary>
        /// Tax ids have one fixed length, unlike the CRN and VAT id ranges.
        /// </summary>
        public const int TaxIdLength = 10;
        public const int VatIdMinLength = 10;
        public const int VatIdMaxLength = 12;

        public static class Subdomain
        {
            public const int NameMinLength = 1;
            public const int NameMaxLength = 63;
            public const int NoteMaxLength = 4096;
            /// <summary>
            /// The tripled braces become a literal quantifier, giving {1,63}: one to 63 characters
            /// from lowercase letters, digits, '-' and '_'. The lookarounds forbid '-' or '_' at
            /// either end.
            /// </summary>
            public static readonly string NameFormat = $"^(?![_-])[a-z0-9-_]{{{NameMinLength},{NameMaxLength}}}(?<![_-])$";
            /// <summary>
            /// No options are passed, so matching is case-sensitive: "api-1" and "a_b" match, while
            /// "Api", "-api" and "api_" fail.
            /// </summary>
            public static readonly Regex NameRegex = new(NameFormat);
        }

        public static class Address
        {
            public const int StreetMaxLength = 128;
            public const int CityMaxLength = 64;
            public const int CountryMaxLength = 3;
            public const int PostalCodeMaxLength = 6;
            public const int NoteMaxLength = 4096;
        }

        public static class ExposeUser
        {
            public const int NameMaxLength = 64;
            public const int AuthTokenMaxLength = 128;
        }
    }

    public static class ApiKey
    {
        public const int PublicKeyMaxLength = 64;
        public const int PrivateKeyMaxLength = 128;
        public const int NameMaxLength = 32;
        public const int NoteMaxLength = 4096;
    }

    public static class User
    {
        public const int UserNameMaxLength = 32;
        public const int EmailMaxLength = 320;
        public const int FirstNameMaxLength = 32;
        public const int LastNameMaxLength = 32;
    }
}
