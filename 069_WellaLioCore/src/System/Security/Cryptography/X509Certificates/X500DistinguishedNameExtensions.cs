/*
 * Reads attribute values out of an X.500 distinguished name by turning its Name string into a
 * key-value dictionary. Each lookup checks for null and then goes through TryGetValue, which runs
 * Parse afresh on every call, so nothing is cached. TryGetCommonName may parse twice, once for CN
 * and once for the dotted key 2.5.4.3.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Security.Cryptography.X509Certificates
{
    /// <summary>
    /// <see cref="https://tools.ietf.org/html/rfc2253#section-3"/>
    /// </summary>
    public static class X500DistinguishedNameExtensions
    {
        public static bool TryGetOrganization(this X500DistinguishedName self, out string organization)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            return self.TryGetValue("O", out organization); //org
        }

        public static bool TryGetOrganizationUnit(this X500DistinguishedName self, out string organizationUnit)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            return self.TryGetValue("OU", out organizationUnit); //org-unit
        }

        public static bool TryGetCommonName(this X500DistinguishedName self, out string commonName)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            return self.TryGetValue("CN", out commonName) //cert-name
                    || self.TryGetValue("2.5.4.3", out commonName); //oid
        }

        public static string GetValue(this X500DistinguishedName self, string param)
        {
            // There is no null check here, because TryGetValue throws ArgumentNullException for a
            // null name.
            if (!self.TryGetValue(param, out string value))
            {
                throw new InvalidOperationException("Value for parameter '" + param + "' was NOT found.");
            }

            return value;
        }

        public static bool TryGetValue(this X500DistinguishedName self, string param, out string value)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            return Parse(self)
                        .TryGetValue(param, out value);
        }

        /// <summary>
        /// Splits on the commas outside quotes and on the first equals sign of each part, and
        /// gives a quoted value without its quotes. An empty name throws FormatException. A
        /// repeated attribute, such as two OU parts, keeps the value of its first part. Keys match
        /// case-sensitively.
        /// </summary>
        public static IDictionary<string, string> Parse(this X500DistinguishedName self)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            var name = self.Name;
            // The lookahead lets a comma split only when an even number of double quotes follows
            // it to the end, that is, when it stands outside a quoted value. For CN=Foo, O="A, B"
            // the first comma has two quotes after it and splits, while the inner comma has one
            // and does not.
            return Regex.Split(name, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)")
                    .Select(c => c.Trim())
                    .Select(c =>
                    {
                        if (c == null)
                        {
                            throw new ArgumentNullException("x509 distinguished name part");
                        }

                        // The limit of 2 leaves later equals signs in the value, so O=a=b gives
                        // key O and value a=b.
                        var parts = c.Split('=', 2);
                        if (parts.Length != 2)
                        {
                            throw new FormatException("Expecting explicit mapping between param-value");
                        }

                        // Only the whole part was trimmed, so spaces beside the equals sign stay.
                        // CN = X yields key "CN " and value " X".
                        var key = parts[0];
                        var value = parts[1];
                        if (value.Length > 1 && value[0] == '"' && value[value.Length - 1] == '"')
                        {
                            // Inside the removed quotes, a doubled quote stands for one, so "a""b"
                            // becomes a"b.
                            value = value.Substring(1, value.Length - 2).Replace("\"\"", "\"");
                        }

                        return new KeyValuePair<string, string>(key, value);
                    })
                    .GroupBy(c => c.Key)
                    .ToDictionary(g => g.Key, g => g.First().Value);
        }
    }
}
